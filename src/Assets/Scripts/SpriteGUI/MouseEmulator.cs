using UnityEngine;

// The mouse for the page's scripts, with the first touch acting as the left button.
public class MouseEmulator : MonoBehaviourSingleton<MouseEmulator>
{
    // the pointer on the main camera's near side, in world space
    public Vector3 GetPos()
    {
        Vector3 screen_pos = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
        screen_pos.z = 0;
        return Camera.main.ScreenToWorldPoint(screen_pos);
    }

    public bool GetButton(int button)
    {
        if (button == 0 && Input.touchCount > 0)
        {
            var phase = Input.GetTouch(0).phase;
            return phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
        }
        return Input.GetMouseButton(button);
    }

    public bool GetButtonDown(int button)
    {
        if (button == 0 && Input.touchCount > 0)
        {
            return Input.GetTouch(0).phase == TouchPhase.Began;
        }
        return Input.GetMouseButtonDown(button);
    }
}
