/*
 * Opens the get-full-version view on click, unless a UI view is shown or widgets are locked, by
 * broadcasting either the IAP create event, after pointing the English IAP prefab to that view, or
 * the get-full-version event.
 */
using Mage.Effects;
using UnityEngine;

public class GetFullBtnClone : MonoBehaviour {
	private GameObject _uiContainer;
	private Camera _workCamera;
	
	private GameObject _gfvUIViewInstance;
	private MageAppUIViewMode _gfvUIViewMode;
	private bool _iapEnable;
	private AppState _appState = null;
	private string _gfvBtnUri = "UI/GetFullVersionViewControl";
	void Awake () {
		if (!_workCamera)
		{
			_workCamera = Camera.main;
		}
		if (!_uiContainer)
		{
			_uiContainer = _workCamera.gameObject.FindChild("UIContainer");
		}
		if (!_appState)
		{
			_appState = GlobalSingletonBehaviour<AppState>.instance;
		}
		// Read once here, so later changes to the IAP setting are not seen by this button.
		_iapEnable = AppSettings.instance.iap.enabled;
	}

	void OnMouseDownMT()
	{
		if (_appState.isShowUIView || _appState.lockWidgets)
		{
			return;
		}
		if (_iapEnable)
		{
			Debug.Log("_iapEnable");
			// Overwrites the shared English entry of the IAP prefab table, so it stays set for any
			// later reader.
			AppSettings.instance.iap.uriPrefabs[MageAppUILang.en] = _gfvBtnUri;
			if (Messenger.eventTable.ContainsKey("mg_iapCreateUIView"))
			{
				Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", string.Empty, _uiContainer);
			}
			else
			{
				Debug.LogError((gameObject.name + ":IAPUILockButton: Not config InApp!").AddTime());
			}
		}
		else
		{
			if (Messenger.eventTable.ContainsKey("mg_gfvCreateUIView"))
			{
				Messenger.Broadcast<GameObject, GameObject>("mg_gfvCreateUIView", _uiContainer, gameObject);
			}
			else
			{
				Debug.LogError((gameObject.name + ":IAPUILockButton: Not config Get Full Version !").AddTime());
			}
		}
	}
}
