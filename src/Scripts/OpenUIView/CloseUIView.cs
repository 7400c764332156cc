using FullInspector;
using UnityEngine;

/// <summary>
/// Кнопка закрытия UIView, в котором она находится (объект верхнего уровня в UIContainer).
/// </summary>
public class CloseUIView : ButtonWidget
{
    [InspectorCategory("Action")]
    public MageAppUIViewMode modeUIView;

    protected override void DoTouch()
    {
        Transform uiView = transform;
        // Climbs to the ancestor directly under UIContainer; with no UIContainer above, the root
        // object is destroyed.
        while (uiView.parent != null && uiView.parent.name != "UIContainer")
        {
            uiView = uiView.parent;
        }
        Destroy(uiView.gameObject);

        // Clears only this view's mode bits, so flags of other open views stay set.
        GlobalSingletonBehaviour<AppState>.instance.uiViewMode &= ~modeUIView;
        Messenger.Broadcast("MageAppUIViewEvent.CloseUIView", modeUIView);
    }
}
