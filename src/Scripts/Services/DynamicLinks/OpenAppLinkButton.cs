/*
 * Makes a button widget that opens an app link through AppDomainController. It switches between a
 * child object shown when the app is installed and one shown when it is not. Install state is
 * refreshed on start, on every touch, and through the "mg_adChangeStateAppLink" broadcast. A touch
 * is blocked while widgets are locked, unless ignoreLockWidget is set, and it may first pass
 * through the parental gate service.
 */
using System;
using UnityEngine;
using FullInspector;
using UnityEngine.Analytics;
using RENNOVIA.Services.DynamicLinks;
using System.Collections.Generic;

/// <summary>
/// Open app link button.
/// </summary>
public class OpenAppLinkButton : ButtonWidget
{
	[InspectorMargin(16)]
	[InspectorCategory("Action")]
	public string appKey;

	[InspectorCategory("Action")]
	[InspectorTooltip("Сделать актиным GameObject, когда AppLink локальная(приложение установленно)")]
	public GameObject localAppLink;

	[InspectorCategory("Action")]
	[InspectorTooltip("Сделать актиным GameObject, когда AppLink магазтна(приложение не установленно)")]
	public GameObject storeAppLink;

	[InspectorCategory("Action")]
	[InspectorMargin(16)]
	[InspectorTooltip("Если false то позволяет блокировать обработку Touch через AppState.instance.lockWidgets")]
	public bool ignoreLockWidget = false;

    /// <summary>
    /// The resulting gate is the value captured in DoAwake on non-TV devices and false on TV,
    /// whatever the install state.
    /// </summary>
    protected bool appIsInstalled{
        set { 
            _appIsInstalled = value;
            if(localAppLink != null)
                localAppLink.SetActive(_appIsInstalled);
            
            if (storeAppLink != null)
                storeAppLink.SetActive(!_appIsInstalled);

            widgetSettings.parentalGate = !_appIsInstalled;

            if (!SysUtilsProxy.isTV) 
            {
                widgetSettings.parentalGate = _parentalGateState;
            } else {
                widgetSettings.parentalGate = false;
            }

		}
    }
	/// <summary>
	/// Ignores broadcasts for other app keys.
	/// </summary>
	private void OnRefreshAppLink(string a_appKey, bool isInstalled)
	{
		if (appKey == a_appKey)
		{
			appIsInstalled = isInstalled;
		}
	}
	[InspectorCategory("Action")]
	public bool addListenerRefreshAppLink = true;
	/// <summary>
	/// Captures the inspector's parentalGate here, because the appIsInstalled setter rewrites
	/// widgetSettings.parentalGate and restores it from this copy.
	/// </summary>
	protected override void DoAwake()
	{
		_appDomainController = AppDomainController.instance;
		if (addListenerRefreshAppLink)
		{
			Messenger.AddListener<string, bool>("mg_adChangeStateAppLink", OnRefreshAppLink);
		}

		_parentalGateState = widgetSettings.parentalGate;
	}

	protected override void DoStart()
	{
        appIsInstalled = _appDomainController.AppIsInstalled(appKey,true);
	}
    bool _parentalGateState = true;

	/// <summary>
	/// Blocks the touch while widgets are locked, unless ignoreLockWidget is set, or when
	/// canExecute is false.
	/// </summary>
	protected override bool DoBreakTouch()
	{
		return (!ignoreLockWidget && AppState.instance.lockWidgets) || !widgetSettings.canExecute;
	}

	/// <summary>
	/// Rechecks the install state first, so the child objects and the gate match the device before
	/// acting. With the gate on, GoAppLink runs only from the gate's callback.
	/// </summary>
	protected override void DoTouch()
	{
        appIsInstalled = _appDomainController.AppIsInstalled(appKey,true);
        Analytics.CustomEvent("AppLink", new Dictionary<string, object>
                {
                    { "action", "touch" },
                    { "app", appKey }
                });
        if (widgetSettings.parentalGate)
        {
            AppState.instance.parentalGateSvc.CreateUIView((MonoBehaviour p) =>
            {
                _appDomainController.GoAppLink(appKey);
            });
        }
        else
        {
            _appDomainController.GoAppLink(appKey);
        }
	}

	/// <summary>
	/// Removes the listener only if it was added and the event is still registered.
	/// </summary>
	protected override void DoDestroy()
	{
		if (addListenerRefreshAppLink && Messenger.eventTable.ContainsKey("mg_adChangeStateAppLink"))
		{
			Messenger.RemoveListener<string, bool>("mg_adChangeStateAppLink", OnRefreshAppLink);
		}
	}
    private bool _appIsInstalled;
	private AppDomainController _appDomainController;
}
