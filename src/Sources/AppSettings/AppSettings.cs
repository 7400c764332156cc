/*
 * Declares AppSettings as a BaseScriptableObject serialized with FullSerializer. It gathers the
 * platform, scene, fuzzy-run, push notification, app link, DLC, cross-promotion, DynamicLinks and
 * IAP groups, each a serializable nested class exposed as a field or property with inspector
 * layout attributes. Most values are plain fields. The computed ones read from elsewhere:
 * usingInputMT caches PrjSettings' active platform settings, activePlatform asks MgUnityHelper on
 * every read, and pns picks an entry from _pnsList using the active application type held in
 * appInfo.
 */
using UnityEngine;
using FullInspector;
using FullSerializer;
using System;
using System.Collections.Generic;
using Mage;
using RENNOVIA.Services.DynamicLinks;
using RENNOVIA.Services.InApp;

// App settings
public partial class AppSettings : BaseScriptableObject<FullSerializerSerializer>
{
    #region Platform

    /// <summary>
    /// Cached on the first usingInputMT read and never refreshed. Later changes to
    /// PrjSettings.instance.activePlatformSettings are therefore not seen through this object.
    /// </summary>
    PrjSettings.PrjPlatformSettings _prjActivePlatformSettings;

    /// <summary>
    /// Использование мультитача активной платформой.
    /// </summary>
    [InspectorOrder(48), ShowInInspector]
    [InspectorMargin(12), InspectorDivider, InspectorHeader("Multi Touch")]
    [InspectorTooltip("для поддержки проектов без мультитач"), InspectorCategory("App Info")]
    public bool usingInputMT
    {
        get
        {
            if(_prjActivePlatformSettings == null)
            {
                _prjActivePlatformSettings = PrjSettings.instance.activePlatformSettings;
            }
            return _prjActivePlatformSettings.usingInputMT;
        }
    }

    /// <summary>
    /// Активная платформа исполнения.
    /// </summary>
    [InspectorOrder(49), ShowInInspector, NotSerialized]
    [InspectorMargin(12), InspectorDivider, InspectorHeader("Active Runtime Platform")]
    [InspectorCategory("App Info"), InspectorCategory("Services")]
    public MageAppPlatform activePlatform
    {
        // Not cached: each read asks MgUnityHelper.platform, so it follows the current platform.
        get { return MgUnityHelper.platform; }
    }
    #endregion

    #region Scene

    /// <summary>
    /// Сценарии.
    /// </summary>
    [InspectorOrder(50)]
    [InspectorMargin(20), ShowInInspector]
    [InspectorDivider, InspectorHeader("Конфигурация сцен")]
    [InspectorTooltip("Параметры конфигурации сцен"), InspectorCategory("Scene")]
    public SceneSettings scene;

    /// <summary>
    /// Obsolete alias that returns the same scene object. DLC, CP and IAP have matching capitalised
    /// aliases further down.
    /// </summary>
    [InspectorHidePrimary]
    [System.ObsoleteAttribute("use field: scene")]
    public SceneSettings Scene
    {
        get { return scene; }
    }

    /// <summary>
    /// Сценарии.
    /// </summary>
    [System.Serializable]
    public class SceneSettings
    {
        /// <summary>
        /// Индекс основной сцены "Main".
        /// </summary>
        [InspectorHidePrimary]
        [SerializeField]
            int _mainIndex = 1;

        /// <summary>
        /// Banner scene index, defaulting to -1. It is exposed only through bannerIndex, whose
        /// empty setter discards assignments.
        /// </summary>
        [SerializeField, InspectorHidePrimary]
            int _bannerIndex = -1;

        /// <summary>
        /// Индекс сцены "Logo".
        /// </summary>
        [ShowInInspector]
        public int logoIndex
        {
            get
            {
                // Fixed at 0. Unlike mainIndex, it has no backing field and cannot be changed.
                return 0;
            }
        }

        /// <summary>
        /// Индекс основной сцены "Main".
        /// </summary>
        [ShowInInspector]
        public int mainIndex
        {
            get
            {
                return _mainIndex;
            }
            set
            {
                // mainIndex is the only scene index with a working setter, and it starts at 1.
                _mainIndex = value;
            }
        }

        /// <summary>
        /// Индекс сцены баннера.
        /// Используется для кросс-промоушена.
        /// </summary>
        [InspectorHeader("It is index for scene with banner to Push-Cross Service")]
        [ShowInInspector, InspectorMargin(16)]
        public int bannerIndex
        {
            get { return _bannerIndex; }
            private set { }
        }
    }
    #endregion

    #region FuzzyRunServices

    /// <summary>
    /// Параметры настроек сервисов с Fuzzy logic.
    /// </summary>
    [InspectorOrder(21.2), ShowInInspector]
    [InspectorMargin(20), InspectorHeader("Fuzzy logic")]
    [InspectorCategory("Services")]
    public FuzzyRunServicesSettings fuzzyRunServices;

    /// <summary>
    /// Параметры настроек сервисов, которые должны спать в течение "sleepTimeOut" после запуска.
    /// </summary>
    [System.Serializable]
    public class FuzzyRunServicesSettings
    {
        /// <summary>
        /// Параметр сна сервиса с Fuzzy логикой после запуска
        /// </summary>
        [InspectorOrder(1)]
        [InspectorRange(0, 72), InspectorTooltip("время в часах")]
        [InspectorComment(CommentType.None,
            "Период сна(в часах) для сервисов с нечеткой логикой запуска")]
        public float sleepTimeOut = 25;

        /// <summary>
        /// Индикатор запуска сервисов с Fuzzy logic
        /// </summary>
        [InspectorOrder(2)]
        [NotSerialized, InspectorDisabled, ShowInInspector]
        [InspectorComment(CommentType.None,
            "Индикатор запуска сервисов с Fuzzy logic")]
        public bool disableRun = false;
    }
    #endregion

    #region PNS

    /// <summary>
    /// Push settings per application type. The dictionary is not created on access, so pns needs it
    /// populated.
    /// </summary>
    [SerializeField, InspectorHidePrimary]
    Dictionary<MageAppType, PNSSettings> _pnsList;

    /// <summary>
    /// Параметры PNS.
    /// </summary>
    [InspectorOrder(10.3), ShowInInspector]
    [InspectorMargin(20), InspectorHeader("Push Notification Service")]
    [InspectorCategory("Services"), InspectorName("PNSList")]
    public Dictionary<MageAppType, PNSSettings> pnsList
    {
        // Returns the stored dictionary instance itself, so edits through it change the serialized
        // data directly; appDomain behaves the same way.
        get { return _pnsList; }
        private set { _pnsList = value; }
    }

    public PNSSettings pns
    {
        // Indexes by appInfo.activeAppType, so appInfo must be assigned and the active type must
        // have an entry, or KeyNotFoundException is thrown. Switching the active type changes
        // which PNSSettings is returned.
        get { return _pnsList[appInfo.activeAppType]; }
    }

    /// <summary>
    /// Конфиг OneSignal.
    /// </summary>
    [System.Serializable]
    public class PNSSettings
    {
        /// <summary>
        /// Shown read-only in the inspector, so it changes only through serialized data or code.
        /// </summary>
        [InspectorDisabled]
        [InspectorMargin(1)]
        public string oneSignalAppId;

        /// <summary>
        /// Limited in the inspector to 0 through 10. No initializer is given, so it starts at 0.
        /// </summary>
        [InspectorRange(0, 10), InspectorMargin(2)]
        [InspectorHeader("Время ожидания Push инициализации (в сек.)")]
        public float timeWaitPushInit;

        [InspectorHidePrimary]
        public bool enabled
        {
            get
            {
                // Evaluated on every read from SysUtilsProxy. It returns false on TV devices and
                // when the API level is below 16. For example, a non-TV device at level 16 gives
                // true and one at level 15 gives false.
                return !SysUtilsProxy.isTV && SysUtilsProxy.apiLevel >= 16;
            }
        }
    }
    #endregion

    #region AppLinks

    /// <summary>
    /// Keyed by arbitrary strings, with one AppDomainSettings per key. appDomain exposes this same
    /// instance.
    /// </summary>
    [SerializeField, InspectorHidePrimary]
    Dictionary<string, AppDomainSettings> _appDomains;

    /// <summary>
    /// Ссылки перекрестного продвижения. Плоский список ссылок: по уникальному ключу о жанре и задаче.
    /// </summary>
    [InspectorOrder(10.1), ShowInInspector]
    [InspectorMargin(20), InspectorHeader("AppLinks - ссылки для перекрестного продвижения")]
    [InspectorCategory("Services")]
    public Dictionary<string, AppDomainSettings> appDomain
    {
        get { return _appDomains; }
        private set { _appDomains = value; }
    }

    [System.Serializable]
    public class AppLinkSettings
    {
        public string appId;
    }

    /// <summary>
    /// Урлы к приложениям по доменам.
    /// </summary>
    [System.Serializable]
    public class AppDomainSettings
    {
        [InspectorOrder(.1f), ShowInInspector]
        [InspectorMargin(20), InspectorHeader("Список AppLinks для AppDomain")]
        public Dictionary<MageAppType, AppLinkSettings> appLinks
        {
            get
            {
                // Created on first read through DefValueForEnumKey with null and true as
                // arguments. An instance deserialized without links still returns a dictionary
                // rather than null.
                if (_appLinks == null)
                {
                    _appLinks = new Dictionary<MageAppType, AppLinkSettings>().DefValueForEnumKey(null, true);
                }
                return _appLinks;
            }
            private set { _appLinks = value; }
        }
        [SerializeField, InspectorHidePrimary]
        Dictionary<MageAppType, AppLinkSettings> _appLinks;


        [InspectorOrder(.3f), InspectorHeader("Из платной переходить на платную")]
        [InspectorMargin(10)]
        public bool paidToPaid;
    }

    /// <summary>
    /// Обновлять информацию приложений при выходе из спящего режима.
    /// </summary>
    [InspectorOrder(10.11), ShowInInspector]
    [InspectorTooltip("При выходе из фона обновлять статус AppLinks")]
    [InspectorCategory("Services")]
    public bool refreshAppLinksWhenOnPause = true;
    #endregion

    #region DLC

    /// <summary>
    /// Параметры доступа к CN DLC.
    /// </summary>
    [InspectorOrder(10), ShowInInspector]
    [InspectorMargin(20), InspectorHeader("Downloadable content(DLC)")]
    [InspectorCategory("Services"), InspectorName("DLC")]
    public DLCSettings dlc;

    [InspectorHidePrimary]
    [System.ObsoleteAttribute("use field: dlc")]
    public DLCSettings DLC
    {
        get { return dlc; }
    }

    [System.Serializable]
    public class DLCSettings
    {
        [InspectorOrder(2), ShowInInspector]
        public string suffixContentUri
        {
            get
            {
                // Returns a constant string; there is no backing field or setter, so inspector
                // edits cannot change it.
                return "http://content.example/app";
            }
        }
    }
    #endregion

    #region CP

    /// <summary>
    /// Параметры CP.
    /// </summary>
    [InspectorOrder(20.1), ShowInInspector]
    [InspectorMargin(20), InspectorHeader("Cross-promotion service (CP)")]
    [InspectorCategory("Services"), InspectorName("CP")]
    public CPSettings cp;

    [InspectorHidePrimary]
    [System.ObsoleteAttribute("use field: cp")]
    public CPSettings CP
    {
        get { return cp; }
    }

    /// <summary>
    /// Конфиг CP.
    /// </summary>
    [System.Serializable]
    public class CPSettings
    {
        [InspectorOrder(1)]
        [InspectorComment(CommentType.Warning, "TestMode!")]
        public bool testMode;

        [InspectorOrder(.1)]
        [InspectorComment(CommentType.Warning, "Отключить кросс промоушен")]
        public bool disable = false;

        /// <summary>
        /// Shown only while testMode is true. The tooltip ties its reset of saved settings to test
        /// mode.
        /// </summary>
        [InspectorOrder(2)]
        [InspectorTooltip("Применяется при testMode == true. Если true то сбрасывает сохраненные настройки!")]
        [InspectorShowIf("testMode"), InspectorComment(CommentType.None, "!D TestMode: Reseting setting.")]
        public bool resetActiveUpdate = true;

        [InspectorOrder(4)]
        [InspectorTooltip("Индекс сцены с которой отключается фоновая загрузка контента. " +
            "Если -1, то работает всегда.")]
        [InspectorComment(CommentType.None,
            "Индекс сцены с которой отключается фоновая загрузка контента.")]
        public int denyRunUpdateFromLevel = -1;

        [InspectorOrder(5)]
        [InspectorName("uiViewMode")]
        public MageAppUIViewMode uiViewMode = MageAppUIViewMode.CrossPromotionView;

        [InspectorOrder(6)]
        [InspectorComment(CommentType.None,
            "Пауза перед завершением задачи загрузки изображений. (>=0.25 sec)")]
        public float waitBeforeCompleteImagesLoading = 0.25f;

        /// <summary>
        /// Language-to-prefab-path map for the CP banner. Like the other prefab maps here, it is
        /// never created on access, so uriPrefabs can return null.
        /// </summary>
        [SerializeField, InspectorHidePrimary, InspectorOrder(5.5)]
        Dictionary<MageAppUILang, string> _uriPrefabs;

        /// <summary>
        /// Список всех языковых префабов для баннера.
        /// </summary>
        [InspectorOrder(5.51), ShowInInspector]
        public Dictionary<MageAppUILang, string> uriPrefabs
        {
            get { return _uriPrefabs; }
            private set { _uriPrefabs = value; }
        }
    }
    #endregion

    #region DynamicLinks

    /// <summary>
    /// Параметры DynamicLinks
    /// </summary>
    [InspectorOrder(21.1), ShowInInspector]
    [InspectorMargin(20), InspectorHeader("DynamicLinks Settings ")]
    [InspectorCategory("Services"), InspectorName("Dynamic Links")]
    public DynamicLinksSettings dynamicLinks;

    [System.Serializable]
    public class DynamicLinksSettings
    {
        /// <summary>
        /// NonSerialized, so this state is not saved with the asset and exists only at run time.
        /// </summary>
        [NonSerialized]
        public AppsIdentifiersState appsIndetifersState;
    }
    #endregion

    #region IAP

    /// <summary>
    /// Параметры IAP.
    /// </summary>
    [InspectorOrder(10.2), ShowInInspector]
    [InspectorHeader("IAP: in-app purchases")]
    [InspectorCategory("Services"), InspectorName("IAP")]
    [InspectorMargin(20)]
    public IAPSettings iap;

    [InspectorHidePrimary]
    [System.ObsoleteAttribute("use field: iap")]
    public IAPSettings IAP
    {
        get { return iap; }
    }

    [System.Serializable]
    public class IAPSettings
    {
        [InspectorOrder(1)] public bool enabled;

        /// <summary>
        /// InspectorShowIf and InspectorHideIf on enabled split the IAP fields. When enabled is
        /// true, the in-app view mode and uriPrefabs are shown; otherwise getFullVersionViewMode
        /// and getFullVersionUriPrefabs are shown instead.
        /// </summary>
        [InspectorOrder(2)]
        [InspectorName("UIView Mode"), InspectorShowIf("enabled")]
        public MageAppUIViewMode uiViewMode = MageAppUIViewMode.InAppView;

        [InspectorOrder(2.1)] [InspectorName("Broadcast PlayMaker Events")]
        public bool broadcastPMEvents = true;

        [InspectorOrder(2.05),
            InspectorHideIf("enabled")]
        public MageAppUIViewMode getFullVersionViewMode = MageAppUIViewMode.BuyFullVersionView;

        /// <summary>
        /// Separate language-to-path maps for in-app purchase views and get-full-version views.
        /// Each is exposed only through its property below and is not created on access.
        /// </summary>
        [InspectorOrder(3)]
        [SerializeField, InspectorHidePrimary]
        Dictionary<MageAppUILang, string> _uriPrefabs;

        [InspectorOrder(3.05)]
        [SerializeField, InspectorHidePrimary]
        Dictionary<MageAppUILang, string> _uriGfVPrefabs;

        [InspectorOrder(3.1), ShowInInspector, InspectorShowIf("enabled")]
        public Dictionary<MageAppUILang, string> uriPrefabs
        {
            get { return _uriPrefabs; }
            private set { _uriPrefabs = value; }
        }

        [InspectorOrder(3.15), ShowInInspector,
            InspectorHideIf("enabled")]
        public Dictionary<MageAppUILang, string> getFullVersionUriPrefabs
        {
            get { return _uriGfVPrefabs; }
            private set { _uriGfVPrefabs = value; }
        }

        /// <summary>
        /// Limited in the inspector to 0.2 through 2.5. The default equals the lower bound.
        /// </summary>
        [InspectorOrder(4.1), InspectorRange(0.2f, 2.5f)]
        [InspectorTooltip("Задержка перед закрытием UIView InApp/GetFullVersion для создания эффектов")]
        public float timeWaitBeforeClose = 0.2f;
    }
    #endregion
}
