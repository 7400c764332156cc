/*
 * Touch handler that flags modeUIView in AppState, announces it, and opens the view either
 * directly or behind the parental gate.
 */
using UnityEngine;

public class OpenClearMenu : OpenUIView
{
    private AppState _appState;

    protected override void DoAwake()
    {
        _appState = GlobalSingletonBehaviour<AppState>.instance;

        base.DoAwake();
    }

    protected override void DoTouch()
    {
        // Fetched again in case AppState was not yet available when DoAwake ran.
        if (_appState == null)
        {
            _appState = GlobalSingletonBehaviour<AppState>.instance;
        }

        if (!widgetSettings.canExecute || _appState.lockWidgets) return;

        _appState.uiViewMode |= modeUIView;
        
        Messenger.Broadcast("MageAppUIViewEvent.BeforeCreateUIView", modeUIView);

        if (widgetSettings.parentalGate)
        {
            // On cancel, the mode flag set above is cleared and a cancel event is broadcast with
            // the same mode.
            _appState.parentalGateSvc.CreateUIView(p => OnAction(), 
                r =>
                {
                    _appState.uiViewMode &= ~modeUIView;
                    Messenger.Broadcast("MageAppUIViewEvent.CancelCreateUIView", modeUIView);
                });
        }
        else
        {
            OnAction();
        }
    }

    protected override bool DoBreakTouch()
    {
        return false;
    }
}
