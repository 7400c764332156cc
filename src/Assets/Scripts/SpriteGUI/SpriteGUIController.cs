using UnityEngine;

// The sprite GUI: tells which of its widgets (children) is under the mouse and which one a press started on.
[MonoBehaviourSingleton(OnlyActive = true)]
public class SpriteGUIController : MonoBehaviourSingleton<SpriteGUIController>
{
    // the widget the current press started on, while the button is held
    public SpriteGUIWidget ClickedWidget { get; private set; }

    // the active widget under the mouse nearest to the camera, or null
    public SpriteGUIWidget WidgetUnderMouse
    {
        get
        {
            var ray = new Ray(MouseEmulator.Instance.GetPos(), Camera.main.transform.forward);
            SpriteGUIWidget result = null;
            float nearest = float.PositiveInfinity;
            foreach (var widget in GetComponentsInChildren<SpriteGUIWidget>())
            {
                float distance;
                if (widget.HitTest(ray, out distance) && distance < nearest)
                {
                    nearest = distance;
                    result = widget;
                }
            }
            return result;
        }
    }

    void Update()
    {
        var mouse = MouseEmulator.Instance;
        if (mouse.GetButtonDown(0))
        {
            ClickedWidget = WidgetUnderMouse;
        }
        else if (!mouse.GetButton(0))
        {
            ClickedWidget = null;
        }
    }
}
