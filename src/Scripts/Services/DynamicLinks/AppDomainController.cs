/*
 * Tracks whether each app listed in the app domain settings is installed, and opens that app or
 * its store page. DoAwake fills _appLinkLocal with every configured key. CheckAppLink sets each
 * entry, preferring the freemium link, then paid with free as fallback, then free. Rechecks run 7
 * seconds after Start and 3 seconds after resuming, when enabled, and each status change is
 * broadcast. GoAppLink follows the same order, updates the cache, and logs an analytics event for
 * each open or store visit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// App domain controller.
/// </summary>
public class AppDomainController : GlobalSingletonBehaviour<AppDomainController>
{

	/// <summary>
	/// Each key starts as false and is then checked at once. Keys added later in settings are not
	/// picked up.
	/// </summary>
	protected override void DoAwake()
	{
		base.DoAwake();

		_appDomains = AppSettings.instance.appDomain;
		_appLinkLocal = new Dictionary<string, bool>();
		_refreshWhenOnPause = AppSettings.instance.refreshAppLinksWhenOnPause;
		_appType = AppSettings.instance.appInfo.activeAppType;

		foreach (string key in _appDomains.Keys)
		{
			_appLinkLocal.Add(key, false);
			CheckAppLink(key);
		}
	}

	private void Start()
	{
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(7, () =>
		{
			RefreshAppLinks();
		}));
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus || !_refreshWhenOnPause) 
		{
			return;
		}
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(3, () =>
		{
			RefreshAppLinks();
		}));
	}

	/// <summary>
	/// Unknown keys report false, because CheckAppLink returns before writing an entry for them.
	/// </summary>
	public bool AppIsInstalled(string appKey, bool forceCheck = false)
	{
		if (forceCheck) 
		{
			CheckAppLink(appKey);
		}
		return _appLinkLocal.ContainsKey(appKey) && _appLinkLocal[appKey];
	}

	public void RefreshAppLinks()
	{
		// Iterates over a copy of the keys, because CheckAppLink assigns into _appLinkLocal, which
		// would invalidate an enumerator over the live dictionary.
		foreach (string key in new List<string>(_appLinkLocal.Keys))
		{
			bool oldStatus = _appLinkLocal[key];
			CheckAppLink(key);
			if (oldStatus != _appLinkLocal[key])
			{
				// Broadcasts only when the event name is present in Messenger.eventTable.
				if (Messenger.eventTable.ContainsKey("mg_adChangeStateAppLink"))
				{
					Messenger.Broadcast("mg_adChangeStateAppLink", key, _appLinkLocal[key]);
				}
			}
		}
	}

	/// <summary>
	/// Returns true when paid is the only link type. When paid sits alongside other types, it
	/// returns true only if paidToPaid is set and this app is paid. An unknown or empty key returns
	/// false.
	/// </summary>
	public bool UseParentalGateToPaidApp(string appKey)
	{
		if (string.IsNullOrEmpty(appKey))
		{
			return false;
		}

		if (!_appDomains.ContainsKey(appKey))
		{
			return false;
		}

		AppSettings.AppDomainSettings appDomainSettings = _appDomains[appKey];
		Dictionary<MageAppType, AppSettings.AppLinkSettings> appDomain = _appDomains[appKey].appLinks;

		if (appDomain.Keys.Count == 1 && appDomain.ContainsKey(MageAppType.paid))
		{
			return true;
		}

		if (appDomain.ContainsKey(MageAppType.paid))
		{
			return appDomainSettings.paidToPaid && _appType == MageAppType.paid;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Returns true whenever the key has a freemium, paid or free link, whether the app was opened
	/// or the store page was shown. It returns false for unknown keys and for domains with none of
	/// these link types. A freemium link takes precedence and has no fallback.
	/// </summary>
	public bool GoAppLink(string appKey)
	{
		if (string.IsNullOrEmpty(appKey))
		{
			return false;
		}
		
		if (!_appDomains.ContainsKey(appKey))
		{
			return false;
		}

		AppSettings.AppDomainSettings appDomainSettings = _appDomains[appKey];
		Dictionary<MageAppType, AppSettings.AppLinkSettings> appDomain = _appDomains[appKey].appLinks;
		bool paidToPaid = appDomainSettings.paidToPaid;
		
		if (appDomain.ContainsKey(MageAppType.freemium))
		{
			string appId = appDomain[MageAppType.freemium].appId;
			string uriLocal = MgCommonUtils.GetAppLocalUri(appId);
			if (SysUtilsProxy.AppIsInstalled(uriLocal))
			{
				_appLinkLocal[appKey] = true;
				Analytics.CustomEvent("AppLink", new Dictionary<string, object>
                {
                    { "action", "open" },
                    { "app", appKey }
                });
				SysUtilsProxy.OpenApp(uriLocal, true);
			}
			else
			{
				_appLinkLocal[appKey] = false;
				Analytics.CustomEvent("AppLink", new Dictionary<string, object>
                {
                    { "action", "openStore" },
                    { "app", appKey }
                });
				MgCommonUtils.GetAppInStore(appId);
			}
			return true;
		}
		
		if (appDomain.ContainsKey(MageAppType.paid))
		{
			string appId = appDomain[MageAppType.paid].appId;
			string uriLocal = MgCommonUtils.GetAppLocalUri(appId);
			if (SysUtilsProxy.AppIsInstalled(uriLocal))
			{
				Analytics.CustomEvent("AppLink", new Dictionary<string, object>
                {
                    { "action", "open" },
                    { "app", appKey }
                });
				_appLinkLocal[appKey] = true;
				SysUtilsProxy.OpenApp(uriLocal, true);
			}
			else
			{
				// When paid is not installed but free is, the free app is opened. If neither is
				// installed, the paid store page is shown only when paidToPaid is set and this app
				// is paid, and the free store page otherwise.
				if (appDomain.ContainsKey(MageAppType.free))
				{
					string appIdPaid = appId;
					appId = appDomain[MageAppType.free].appId;
					uriLocal = MgCommonUtils.GetAppLocalUri(appId);
					if (SysUtilsProxy.AppIsInstalled(uriLocal))
					{
						Analytics.CustomEvent("AppLink", new Dictionary<string, object>
                        {
                            { "action", "open" },
                            { "app", appKey }
                        });
						_appLinkLocal[appKey] = true;
						SysUtilsProxy.OpenApp(uriLocal, true);
					}
					else
					{
						Analytics.CustomEvent("AppLink", new Dictionary<string, object>
                        {
                            { "action", "openStore" },
                            { "app", appKey }
                        });
						_appLinkLocal[appKey] = false;

						if (paidToPaid && AppSettings.instance.appInfo.activeAppType == MageAppType.paid )
						{
							MgCommonUtils.GetAppInStore(appIdPaid);
						}
						else
						{
							MgCommonUtils.GetAppInStore(appId);
						}
					}
					
				}
				else
				{
					Analytics.CustomEvent("AppLink", new Dictionary<string, object>
                    {
                        { "action", "openStore" },
                        { "app", appKey }
                    });
					_appLinkLocal[appKey] = false;
					MgCommonUtils.GetAppInStore(appId);
				}
			}
			return true;
		}
		if (appDomain.ContainsKey(MageAppType.free))
		{
			string appId = appDomain[MageAppType.free].appId;
			string uriLocal = MgCommonUtils.GetAppLocalUri(appId);
			if (SysUtilsProxy.AppIsInstalled(uriLocal))
			{
				Analytics.CustomEvent("AppLink", new Dictionary<string, object>
                {
                    { "action", "open" },
                    { "app", appKey }
                });
				_appLinkLocal[appKey] = true;
				SysUtilsProxy.OpenApp(uriLocal, true);
			}
			else
			{
				Analytics.CustomEvent("AppLink", new Dictionary<string, object>
                {
                    { "action", "openStore" },
                    { "app", appKey }
                });
				_appLinkLocal[appKey] = false;
				MgCommonUtils.GetAppInStore(appId);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns whether a known link type was found. When none is found, the cached value is left
	/// unchanged.
	/// </summary>
	private bool CheckAppLink(string appKey)
	{
		if (string.IsNullOrEmpty(appKey))
		{
			return false;
		}

		if (!_appDomains.ContainsKey(appKey))
		{
			return false;
		}

		AppSettings.AppDomainSettings appDomainSettings = _appDomains[appKey];
		Dictionary<MageAppType, AppSettings.AppLinkSettings> appDomain = _appDomains[appKey].appLinks;

		
		string appId = string.Empty;
		if (appDomain.ContainsKey(MageAppType.freemium))
		{
			appId = appDomain[MageAppType.freemium].appId;
			string uriLocal = MgCommonUtils.GetAppLocalUri(appId);
			_appLinkLocal[appKey] = SysUtilsProxy.AppIsInstalled(uriLocal);
			return true;
		}
		
		
		if (appDomain.ContainsKey(MageAppType.paid))
		{
			appId = appDomain[MageAppType.paid].appId;
			string uriLocal = MgCommonUtils.GetAppLocalUri(appId);
			if (SysUtilsProxy.AppIsInstalled(uriLocal))
			{
				_appLinkLocal[appKey] = true;
			}
			else
			{
				if (appDomain.ContainsKey(MageAppType.free))
				{
					appId = appDomain[MageAppType.free].appId;
					uriLocal = MgCommonUtils.GetAppLocalUri(appId);
					_appLinkLocal[appKey] = SysUtilsProxy.AppIsInstalled(uriLocal);
				}
				else
				{
					_appLinkLocal[appKey] = false;
				}
			}
			return true;
		}
		else if (appDomain.ContainsKey(MageAppType.free))
		{
			appId = appDomain[MageAppType.free].appId;
			string uriLocal = MgCommonUtils.GetAppLocalUri(appId);
			_appLinkLocal[appKey] = SysUtilsProxy.AppIsInstalled(uriLocal);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Install status per app key, written only by CheckAppLink and GoAppLink.
	/// </summary>
	private Dictionary<string, bool> _appLinkLocal;
	private Dictionary<string, AppSettings.AppDomainSettings> _appDomains;
	private bool        _refreshWhenOnPause;
	private MageAppType _appType;
}
