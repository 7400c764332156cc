using FullInspector;
using UnityEngine;

/// <summary>
/// Базовая кнопка: нажатие (OnMouseDownMT от InputMT), которое не отклонил DoBreakTouch, выполняет DoTouch.
/// </summary>
public class ButtonWidget : MonoBehaviour
{
    [InspectorCategory("Widget")]
    public WidgetSettings widgetSettings = new WidgetSettings();

    /// <summary>
    /// Число нажатий, которые обрабатываются в данный момент.
    /// </summary>
    public static int countTouchInProcess = 0;

    private void Awake()
    {
        DoAwake();
    }

    private void Start()
    {
        DoStart();
    }

    private void OnDestroy()
    {
        DoDestroy();
    }

    /// <summary>
    /// InputMT calls this by name through SendMessage, so the name must stay as it is.
    /// </summary>
    private void OnMouseDownMT()
    {
        if (!enabled || DoBreakTouch())
        {
            return;
        }
        // Greater than zero only while DoTouch runs. An exception in DoTouch leaves the count
        // raised.
        countTouchInProcess++;
        DoTouch();
        countTouchInProcess--;
    }

    protected virtual void DoAwake()
    {
    }

    protected virtual void DoStart()
    {
    }

    protected virtual void DoDestroy()
    {
    }

    /// <summary>
    /// true - нажатие не обрабатывается.
    /// </summary>
    protected virtual bool DoBreakTouch()
    {
        // Touches are also blocked while AppState.lockWidgets is set. If no AppState exists, this
        // access creates one.
        return !widgetSettings.canExecute || GlobalSingletonBehaviour<AppState>.instance.lockWidgets;
    }

    protected virtual void DoTouch()
    {
    }
}
