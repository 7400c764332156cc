using UnityEngine;

/// <summary>
/// Parental Gate: действие для взрослых выполняется только после верного ответа на вопрос ворот.
/// </summary>
public class ParentalGateService
{
    /// <summary>
    /// Открывает ворота в UIContainer главной камеры, перед его UIView: кнопки ответов в ряд, одна с a*b, за ними коллайдер
    /// во весь экран, чтобы касание мимо ответов ничего не нажимало. onSuccess - после верного ответа, onCancel - после неверного.
    /// </summary>
    public ParentalGate CreateUIView(Callback<MonoBehaviour> onSuccess, Callback<MonoBehaviour> onCancel = null)
    {
        GameObject uiView = new GameObject("parentalGateUIView_L");
        // Without a main camera or a UIContainer the view stays at the scene root with no blocking
        // collider, but the answers are still created.
        GameObject uiContainer = Camera.main != null ? Camera.main.gameObject.FindChild("UIContainer") : null;
        if (uiContainer != null)
        {
            uiView.transform.parent = uiContainer.transform;
            uiView.transform.localPosition = new Vector3(0f, 0f, -1f);
            uiView.transform.localScale = Vector3.one;
            Camera cam = Camera.main;
            // The collider covers the whole orthographic view: 2*size*aspect wide and 2*size high.
            // For example, size 5 and aspect 1.5 give 15 by 10.
            uiView.AddComponent<BoxCollider>().size = new Vector3(2f * cam.orthographicSize * cam.aspect, 2f * cam.orthographicSize, 0f);
        }
        ParentalGate gate = uiView.AddComponent<ParentalGate>();
        gate.onSuccess = onSuccess;
        gate.onCancel = onCancel;
        // One correct product and two near misses. For example, a=3 and b=4 give 12, 15 and 8. If
        // a or b is zero, two of the values are equal.
        int[] values = { gate.a * gate.b, gate.a * gate.b + gate.a, gate.a * gate.b - gate.b };
        // A random rotation of the array decides which slot, from left to right, holds the correct
        // answer.
        int shift = Random.Range(0, values.Length);
        for (int i = 0; i < values.Length; i++)
        {
            GameObject answer = new GameObject("answer" + i);
            answer.transform.parent = uiView.transform;
            // For i = 0..2 this gives x = -2, 0 and 2, one unit nearer the camera than the
            // blocking collider.
            answer.transform.localPosition = new Vector3((i - 1) * 2f, 0f, -1f);
            answer.AddComponent<BoxCollider>();
            answer.AddComponent<ParentalGateAnswer>().value = values[(i + shift) % values.Length];
        }
        return gate;
    }
}
