using UnityEngine;

/// <summary>
/// UIView Parental Gate: вопрос "a x b = ?". Верный ответ выполняет onSuccess, неверный ответ или закрытие - onCancel.
/// </summary>
public class ParentalGate : MonoBehaviour
{
    public int a;
    public int b;

    internal Callback<MonoBehaviour> onSuccess;
    internal Callback<MonoBehaviour> onCancel;

    private void Awake()
    {
        a = Random.Range(3, 10);
        b = Random.Range(3, 10);
        GlobalSingletonBehaviour<AppState>.instance.uiViewMode |= MageAppUIViewMode.ParentalGateView;
    }

    public void Answer(int value)
    {
        if (value != a * b)
        {
            Close();
            return;
        }
        Hide();
        if (onSuccess != null)
        {
            onSuccess(this);
        }
    }

    public void Close()
    {
        Hide();
        if (onCancel != null)
        {
            onCancel(this);
        }
    }

    private void Hide()
    {
        GlobalSingletonBehaviour<AppState>.instance.uiViewMode &= ~MageAppUIViewMode.ParentalGateView;
        Destroy(gameObject);
    }
}
