/*
 * Holds a multiplication question whose two factors are each drawn at random from 3 to 9. It sets
 * the ParentalGateView flag while open. An answer clears the flag, destroys the gate and calls
 * onSuccess or onCancel.
 */
using UnityEngine;

/// <summary>
/// UIView Parental Gate: вопрос "a x b = ?". Верный ответ выполняет onSuccess, неверный - onCancel.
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
        GlobalSingletonBehaviour<AppState>.instance.uiViewMode &= ~MageAppUIViewMode.ParentalGateView;
        // Destroy takes effect at the end of the frame, so the callbacks still receive this gate.
        Destroy(gameObject);
        // For example, with a=4 and b=7 only 28 is right.
        bool right = value == a * b;
        Callback<MonoBehaviour> action = right ? onSuccess : onCancel;
        if (right)
        {
            Messenger.Broadcast("mg_pgSuccess");
        }
        if (action != null)
        {
            action(this);
        }
    }
}
