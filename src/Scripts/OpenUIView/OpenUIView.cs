/*
 * A button that opens a UI view, possibly behind a parental gate. It puts a copy of the prefab
 * under the main camera's UIContainer child and adds its mode flag to AppState.uiViewMode, which
 * CloseUIView clears again.
 */
using FullInspector;
using UnityEngine;

/// <summary>
/// Кнопка открытия UIView: копия префаба в UIContainer главной камеры, режим добавляется в AppState.uiViewMode.
/// </summary>
public class OpenUIView : ButtonWidget
{
    [InspectorCategory("Action")]
    public GameObject prefabUIView;

    [InspectorCategory("Action")]
    public MageAppUIViewMode modeUIView;

    protected override void DoTouch()
    {
        if (widgetSettings.parentalGate)
        {
            // With the gate on, the view opens from the gate's callback, whose argument is unused.
            GlobalSingletonBehaviour<AppState>.instance.parentalGateSvc.CreateUIView(p => OnAction());
        }
        else
        {
            OnAction();
        }
    }

    protected void OnAction()
    {
        GameObject uiContainer = Camera.main.gameObject.FindChild("UIContainer");
        GameObject uiView = Instantiate(prefabUIView);
        uiView.transform.parent = uiContainer.transform;
        // Assigning parent keeps the world placement, so the local position and scale are reset to
        // the container's.
        uiView.transform.localPosition = Vector3.zero;
        uiView.transform.localScale = Vector3.one;
        GlobalSingletonBehaviour<AppState>.instance.uiViewMode |= modeUIView;
    }
}
