using UnityEngine;

/// <summary>
/// Parental Gate: действие для взрослых выполняется только после верного ответа на вопрос ворот.
/// </summary>
public class ParentalGateService
{
    /// <summary>
    /// Открывает ворота в UIContainer главной камеры. onSuccess - после верного ответа, onCancel - после неверного.
    /// </summary>
    public ParentalGate CreateUIView(Callback<MonoBehaviour> onSuccess, Callback<MonoBehaviour> onCancel = null)
    {
        GameObject uiView = new GameObject("parentalGateUIView_L");
        GameObject uiContainer = Camera.main != null ? Camera.main.gameObject.FindChild("UIContainer") : null;
        if (uiContainer != null)
        {
            uiView.transform.parent = uiContainer.transform;
        }
        ParentalGate gate = uiView.AddComponent<ParentalGate>();
        gate.onSuccess = onSuccess;
        gate.onCancel = onCancel;
        return gate;
    }
}
