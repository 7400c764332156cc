/*
 * Turns each new touch, or a left mouse press when there are no touches, into an OnMouseDownMT
 * message. The message goes to the collider hit by a ray from the main camera. Static helpers read
 * the first touch, with mouse-style defaults when there is none.
 */
using UnityEngine;

/// <summary>
/// Мультитач: каждое новое касание (или нажатие мыши без касаний) посылает OnMouseDownMT объекту под ним.
/// </summary>
[MonoBehaviourSingleton(OnlyActive = true)]
public class InputMT : MonoBehaviourSingleton<InputMT>
{
    public static bool GetMouseButtonDown(int button)
    {
        if (Input.GetMouseButtonDown(button))
        {
            return true;
        }
        return button == 0 && Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
    }

    public static float touchPressure
    {
        get { return Input.touchCount > 0 ? Input.GetTouch(0).pressure : 1f; }
    }

    public static float touchAltitude
    {
        get { return Input.touchCount > 0 ? Input.GetTouch(0).altitudeAngle : Mathf.PI * 0.5f; }
    }

    private void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                SendMouseDown(touch.position);
            }
        }
        // The touch count check keeps a touch that Unity also reports as mouse button 0 from being
        // sent twice.
        if (Input.touchCount == 0 && Input.GetMouseButtonDown(0))
        {
            SendMouseDown(Input.mousePosition);
        }
    }

    private static void SendMouseDown(Vector3 screenPosition)
    {
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(screenPosition), out hit))
        {
            // With DontRequireReceiver, hit objects that have no OnMouseDownMT handler raise no
            // error.
            hit.collider.gameObject.SendMessage("OnMouseDownMT", SendMessageOptions.DontRequireReceiver);
        }
    }
}
