/*
 * Waits briefly for Unity Remote Settings, copies rating and promo values into PlayerPrefs, and
 * starts cross-promotion loading with the number of non-zero promo positions. Awake either marks
 * initialization done when there is no network, or subscribes to RemoteSettings.Updated and sets a
 * one-second deadline. Start waits frame by frame until initialization or the deadline, then calls
 * HandleRemoteUpdate once, whether or not fresh values arrived.
 */
using RENNOVIA.Services.CrossPromotion;
using System.Collections;
using UnityEngine;

public class RemoteSettingsController : MonoBehaviour
{    
    private string _crossPosition;
    private int _promoNum;    
    private float _initializationTimeLimit;
    private bool _isStart;
    private bool _initialized;
    private bool _subscribedToRemoteSettingsUpdate;

    private void HandleRemoteUpdate()
    {
        // Once "FirstRate" is stored as 0 it is never overwritten, so a zero value persists across
        // remote updates.
        if (PlayerPrefs.GetInt("FirstRate", 2) != 0)
        {
            PlayerPrefs.SetInt("FirstRate", RemoteSettings.GetInt("FirstRate", 2));
        }

        PlayerPrefs.SetInt("ViewRate", RemoteSettings.GetInt("ViewRate", 3));
        PlayerPrefs.SetInt("RateType", RemoteSettings.GetInt("RateType", 0));

        _crossPosition = RemoteSettings.GetString("PromoPosition", "0,0,0,0,0");
        PlayerPrefs.SetString("PromoPosition", _crossPosition);

        // Example: "3,0,1,0,0" has two entries that are not "0", so _promoNum becomes 2.
        string[] positions = _crossPosition.Split(',');
        foreach (string position in positions)
        {
            if (position != "0")
            {
                _promoNum++;
            }
        }

        // _isStart makes the promo start only once per component instance.
        if (!_isStart)
        {
            StartPromo();
        }        
    }

    private void StartPromo()
    {
        this._isStart = true;

        CrossManager.instance.SetNumberOfPromosForLanguage(MageAppUILang.none, _promoNum);                
        CrossManager.instance.LoadPromoForCurrentLanguage();
    }

    private void OnRemoteSettingsUpdated()
    {
        // Updates arriving before frame 2 are ignored and the subscription stays, so a later
        // update can still complete initialization.
        if (Time.frameCount >= 2)
        {
            RemoteSettings.Updated -= OnRemoteSettingsUpdated;
            _subscribedToRemoteSettingsUpdate = false;
            _initialized = true;
        }
    }

    private void Awake()
    {        
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {            
            _initialized = true;
        }
        else
        {
            _initializationTimeLimit = Time.time + 1f;
            _subscribedToRemoteSettingsUpdate = true;
            RemoteSettings.Updated += OnRemoteSettingsUpdated;
        }
    }

    private IEnumerator Start()
    {
        if (AppSettings.instance.ui.isMultiLang)
        {
            UA_LangSwitchesCounter.Run(false);
        }

        // Offline, _initializationTimeLimit stays 0, but _initialized is already true, so the loop
        // ends at once.
        while (!_initialized && Time.time < _initializationTimeLimit)
        {
            yield return new WaitForEndOfFrame();
        }
        HandleRemoteUpdate();
    }

    private void OnDestroy()
    {
        // The handler is removed here only if OnRemoteSettingsUpdated has not already removed it.
        if (_subscribedToRemoteSettingsUpdate)
        {
            RemoteSettings.Updated -= OnRemoteSettingsUpdated;
        }
    }
}
