/*
 * Holds the per-application-type identity settings that AppSettings shows in the inspector. Most
 * values live in dictionaries keyed by MageAppType and are read or written through the entry for
 * the selected _activeAppType, so switching activeAppType changes what nearly every property
 * returns. A bundle identifier is built from a per-type prefix plus a per-type short id. The full-
 * and lite-version identifiers are picked from the paid, free and freemium entries, depending on
 * the active type and the Lite-Full flag. Some dictionaries are created on first access, while
 * others are indexed directly and must already hold an entry for the type being read.
 */
using System;
using UnityEngine;
using FullInspector;
using Mage;

public partial class AppSettings
{
    #region Application info
    /// <summary>
    /// Параметры приложения.
    /// </summary>
    [InspectorOrder(1), ShowInInspector]
    [InspectorMargin(16), InspectorHeader("Параметры Application")]
    [InspectorCategory("App Info")]
    public AppInformation appInfo;

    /// <summary>
    /// Информация о приложении.
    /// </summary>
    [System.Serializable]
    public class AppInformation
    {
        /// <summary>
        /// Название компании.
        /// </summary>
        [ShowInInspector, InspectorOrder(1.1)]
        public string companyName
        {
            get { return "Example Studio Ltd."; }
        }


        /// <summary>
        /// Selects which MageAppType entry the dictionary-backed properties below read and write,
        /// and starts as paid. Changes should go through activeAppType so that the cached
        /// activeAppTypeStr is cleared as well.
        /// </summary>
        [SerializeField, InspectorOrder(1.2), InspectorHidePrimary]
        MageAppType _activeAppType = MageAppType.paid;


        /// <summary>
        /// Version strings per application type. The field is null until the first bundleVersion or
        /// assetBundleCode access creates it.
        /// </summary>
        [SerializeField, InspectorOrder(1.3), InspectorHidePrimary]
        System.Collections.Generic.Dictionary<MageAppType,string> _bundleVersions;

        /// <summary>
        /// Версия продукта.
        /// </summary>
        [ShowInInspector, InspectorOrder(1.31)]
        public string bundleVersion
        {
            get
            {
                if(_bundleVersions == null)
                {
                    _bundleVersions = new System.Collections.Generic.Dictionary<MageAppType, string>();
                }
                return _bundleVersions.SafeGet(_activeAppType, "1.0.0.0");
            }
            private set {
                if(_bundleVersions == null)
                {
                    _bundleVersions = new System.Collections.Generic.Dictionary<MageAppType, string>();
                }
                var v = GetVersion(value);
                var newVer = v.Major + "." + v.Minor + "." + v.Build + "." + v.Revision;
                _bundleVersions.SafeSet(_activeAppType, newVer);
            }
        }


        [SerializeField, InspectorOrder(1.1), InspectorHidePrimary]
        System.Collections.Generic.Dictionary<MageAppType, string> _productNames;
        /// <summary>
        /// Название продукта.
        /// </summary>
        [ShowInInspector, InspectorOrder(1.11)]
        public string productName
        {
            get
            {
                if(_productNames == null)
                {
                    _productNames = new System.Collections.Generic.Dictionary<MageAppType, string>();
                }
                // Reads the name for the active type, with "dummy" passed as the fallback. The
                // setter below writes only the active type's entry and leaves the other types'
                // names as they are.
                return _productNames.SafeGet(_activeAppType, "dummy");
            }
            set
            {
                if(_productNames == null)
                {
                    _productNames = new System.Collections.Generic.Dictionary<MageAppType, string>();
                }
                _productNames.SafeSet(_activeAppType, value);
            }
        }

        /// <summary>
        /// Устанавливает версию приложения.
        /// </summary>
        /// <param name="newVersion">Новый номер версии приложения</param>
        /// <param name="updatePlayerSetings">-//-</param>
        public void UpdateBuildVersion(string newVersion, bool updatePlayerSetings = true)
        {
            // Goes through the private bundleVersion setter, so the value is normalised to four
            // components and stored only for the active application type.
            bundleVersion = newVersion;
        }

        /// <summary>
        /// Parses a version string through MgCommonUtils. Both the bundleVersion setter and
        /// assetBundleCode depend on it.
        /// </summary>
        Version GetVersion(string ver)
        {
                return MgCommonUtils.GetAppVersion(ver);
        }

        int GetBundleCode(Version version)
        {
            return MgCommonUtils.GetAppBundleCode(version);
        }
        /// <summary>
        /// Код версии ассетов.
        /// </summary>
        public int assetBundleCode
        {
            get
            {
                if(_bundleVersions == null)
                {
                    _bundleVersions = new System.Collections.Generic.Dictionary<MageAppType, string>();
                }
                var version = GetVersion(_bundleVersions.SafeGet(_activeAppType, "1.0.0.0"));
                return MgCommonUtils.GetAssetBundleCode(version);
            }
        }

        [SerializeField, InspectorOrder(2.1), InspectorHidePrimary]
        bool _prerenderedIcon = true;
        /// <summary>
        /// Флаг prerendered icon.
        /// </summary>
        [ShowInInspector, InspectorOrder(2.11)]
        [InspectorDivider, InspectorMargin(12)]
        public bool prerenderedIcon
        {
            get { return _prerenderedIcon; }
            private set
            {
                _prerenderedIcon = value;
            }
        }

        /// <summary>
        /// Сокращенный Bundle Identifier.
        /// </summary>
        [ShowInInspector, InspectorOrder(2.31)]
        [InspectorMargin(8), InspectorDivider]
        public string shortBundleId
        {
            get
            {
                // The getter goes through GetShortBundleId, which creates placeholder short ids
                // when the dictionary is null. The setter instead indexes _shortBundleIds directly
                // and needs the dictionary to exist already.
                return GetShortBundleId(_activeAppType);
            }
            private set
            {
                _shortBundleIds[_activeAppType] = value;
            }
        }

        /// <summary>
        /// Prefix part of the bundle identifiers, one per application type. It is never created on
        /// access, so it must come from serialized data before any prefix-based property is read.
        /// </summary>
        [SerializeField, InspectorOrder(2.35), InspectorHidePrimary]
        System.Collections.Generic.Dictionary<MageAppType, string> _prefixBundleId;
        /// <summary>
        /// Префикс Bundle Identifier.
        /// </summary>
        [ShowInInspector, InspectorOrder(2.36)]
        public string prefixBundleId
        {
            // The Dictionary indexer throws KeyNotFoundException when the active type has no
            // prefix entry. GetLowerInvariantPrefixBundleId and GetPrefixBundleId have the same
            // requirement.
            get { return _prefixBundleId[activeAppType]; }
            private set { _prefixBundleId[activeAppType] = value; }
        }

        public string GetLowerInvariantPrefixBundleId()
        {
            return _prefixBundleId[activeAppType].ToLowerInvariant();
        }


        /// <summary>
        /// Полный Bundle Identifier.
        /// </summary>
        [ShowInInspector]
        [InspectorOrder(2.4)]
        [InspectorMargin(12)]
        [NotSerialized]
        [InspectorHeader("Application Bundle Identifier:")]
        [InspectorTooltip("!C BundleIdentifier = prefixBundleId + shortBundleId")]
        [InspectorDivider]
        [InspectorIndent]
        public string bundleIdentifier
        {
            get
            {
                // Joins prefix and short id with a dot, or appends ".*" when the short id is
                // empty. For example, prefix "com.studio" with short id "puzzle" gives
                // "com.studio.puzzle", and an empty short id gives "com.studio.*". Because
                // shortBundleId fills in placeholders when needed, a null dictionary yields a
                // placeholder id here rather than the ".*" form.
                var bundleId = shortBundleId;
                return !string.IsNullOrEmpty(bundleId) ? prefixBundleId + "." + bundleId : prefixBundleId + ".*";
            }
        }
        [SerializeField, InspectorOrder(2.42), InspectorHidePrimary]
        string _appTag;
        /// <summary>
        /// Тег приложения.
        /// </summary>
        [ShowInInspector, InspectorOrder(2.425)]
        [InspectorIndent]
        [InspectorHeader("Application tag")]
        [NotSerialized]
        public string appTag
        {
            get
            {
                return _appTag;
            }
            private set
            {
                _appTag = value;
            }
        }
        public void UpdateAppTag(string tag)
        {
            // Write-once rule: a null or empty tag is ignored, and once _appTag holds a non-empty
            // value, later calls change nothing. Calling with "a" and then "b" keeps "a".
            if (string.IsNullOrEmpty(tag) || !string.IsNullOrEmpty(_appTag))
            {
                return;
            }
            _appTag = tag;
        }

        public string GetBundleIdentifier(MageAppType appType)
        {
            // Unlike bundleIdentifier, this works for any requested type and never creates
            // placeholder short ids. A null dictionary gives prefix + ".*", and an empty short id
            // for the type also gives the ".*" form.
            if(_shortBundleIds == null)
            {
                return GetPrefixBundleId(appType) + ".*";
            }
            var bundleId = _shortBundleIds.SafeGet(appType, string.Empty);
            return !string.IsNullOrEmpty(bundleId) ? GetPrefixBundleId(appType) + "." + bundleId : GetPrefixBundleId(appType) + ".*";
        }

        public string GetPrefixBundleId(MageAppType appType)
        {
            return _prefixBundleId[appType];
        }

        [SerializeField, InspectorOrder(3.1), InspectorHidePrimary]
        System.Collections.Generic.Dictionary<MageAppType, string> _appIds;

        [ShowInInspector, InspectorOrder(3.11)]
        [InspectorMargin(12)]
        [InspectorHeader("Application ID:")]
        [InspectorDivider]
        [InspectorIndent]
        [InspectorTooltip("App ID приложения используется при поиске в AppStore, etc.")]
        public string appId
        {
            get
            {
                // The App ID is the full bundle identifier of the active type, and appUrlScheme
                // returns the same value. The empty setter discards anything assigned.
                return bundleIdentifier;
            }
            private set { }
        }

        public string appUrlScheme
        {
            get
            {
                return appId;
            }
        }


        /// <summary>
        /// Caches the ConvertToString result for _activeAppType. Null means it has not been
        /// computed yet.
        /// </summary>
        string _activeAppTypeStr;
        public string activeAppTypeStr
        {
            get
            {
                if (_activeAppTypeStr == null)
                {
                    _activeAppTypeStr = _activeAppType.ConvertToString();
                }
                return _activeAppTypeStr;
            }
        }

        [ShowInInspector, InspectorOrder(1.21)]
        [InspectorMargin(12)]
        public MageAppType activeAppType
        {
            get { return _activeAppType; }
            private set {
                _activeAppType = value;
                // Clearing the cache makes the next activeAppTypeStr read reflect the new type.
                // Assigning _activeAppType directly would leave the old string in place.
                _activeAppTypeStr = null;
            }
        }

        [SerializeField, InspectorOrder(3.15), InspectorHidePrimary]
        bool _usingLiteFullModel = true;
        /// <summary>
        /// Используется модель Lite-Full.
        /// </summary>
        [ShowInInspector, InspectorOrder(3.16)]
        [InspectorName("Using Lite-Full Model")]
        [InspectorDivider, InspectorMargin(12)]
        [InspectorIndent]
        public bool usingLiteFullModel
        {
            get { return _usingLiteFullModel; }
            private set
            {
                _usingLiteFullModel = value;
            }
        }

        [SerializeField, InspectorOrder(3.17), InspectorHidePrimary]
        bool _trackFullVersion;

        [ShowInInspector, InspectorOrder(3.18)]
        [InspectorIndent]
        [InspectorShowIf("usingLiteFullModel")]
        [InspectorMargin(12)]
        [InspectorHeader("Отслеживать наличие полной врсии на устройстве")]
        public bool trackFullVersion
        {
            // Reads true only when the stored flag is set, the Lite-Full model is on and the
            // active type is not paid. The same stored value can therefore read differently after
            // those settings change.
            get { return _trackFullVersion && _usingLiteFullModel && _activeAppType != MageAppType.paid; }
            private set
            {
                // The combined condition is what gets stored, so assigning true while the active
                // type is paid stores false.
                _trackFullVersion = value && _usingLiteFullModel && _activeAppType != MageAppType.paid;
            }
        }

        [ShowInInspector, InspectorOrder(3.2)]
        [InspectorMargin(12)]
        [InspectorIndent]
        [InspectorShowIf("usingLiteFullModel")]
        [InspectorTooltip("Используется в Lite версии: GetFullVersion, etc.!")]
        [InspectorComment(CommentType.Warning, "App ID полной версии приложения!")]
        public string fullVersionAppId
        {
            get
            {
                // With the Lite-Full model on and freemium active, the freemium app's identifier
                // is returned. In every other case the paid app's identifier is returned. Both
                // branches use GetBundleIdentifier, so no placeholders are created.
                return (!usingLiteFullModel || _activeAppType != MageAppType.freemium) ?
                    GetBundleIdentifier(MageAppType.paid) : GetBundleIdentifier(MageAppType.freemium);
            }
            private set { }
        }

        [ShowInInspector, InspectorOrder(3.21)]
        [InspectorMargin(12)]
        [InspectorIndent]
        [InspectorComment(CommentType.Warning, "App ID лайт версии приложения!")]
        [InspectorShowIf("usingLiteFullModel")]
        public string liteVersionAppId
        {
            get
            {
                // A freemium active type yields the freemium identifier; any other active type
                // yields the free app's identifier. Unlike fullVersionAppId, this does not check
                // usingLiteFullModel.
                return (_activeAppType != MageAppType.freemium) ?
                    GetBundleIdentifier(MageAppType.free) : GetBundleIdentifier(MageAppType.freemium);
            }
            private set { }
        }

        public string GetFullVersionUri()
        {
            // Always builds the store address from the paid entry, whatever the active type or
            // Lite-Full flag. It can therefore differ from fullVersionAppId when freemium is
            // active.
            string fullVersionBundleId = GetBundleIdentifier(MageAppType.paid);
            return MgCommonUtils.GetAppStoreUri(fullVersionBundleId);
        }

        [NonSerialized]
        string _fullVersionAppUrlScheme = string.Empty;
        [NotSerialized]
        public string fullVersionAppUrlScheme
        {
            get {
                // Filled from fullVersionAppId on the first read that finds it empty. The
                // activeAppType setter does not clear it, so later reads return that first value.
                if (string.IsNullOrEmpty(_fullVersionAppUrlScheme))
                {
                    _fullVersionAppUrlScheme = fullVersionAppId;
                }
                return _fullVersionAppUrlScheme;
            }
        }

        public string GetFullVersionAppUrl()
        {
            return fullVersionAppUrlScheme;
        }

        /// <summary>
        /// id полной версии приложения.
        /// </summary>
        public string fullVersionShortBundleId
        {
            get
            {
                if(_shortBundleIds == null)
                {
                    __InitShortBundlesId();
                }
                // Makes the same choice as fullVersionAppId but returns only the short id:
                // freemium's when the Lite-Full model is on and freemium is active, otherwise
                // paid's. The indexer throws KeyNotFoundException if a deserialized dictionary
                // lacks that key.
                return (_usingLiteFullModel && _activeAppType == MageAppType.freemium) ? _shortBundleIds[MageAppType.freemium] : _shortBundleIds[MageAppType.paid];
            }
        }

        /// <summary>
        /// id лайт версии приложения.
        /// </summary>
        public string liteVersionShortBundleId
        {
            get
            {
                if (_shortBundleIds == null)
                {
                    __InitShortBundlesId();
                }
                return _shortBundleIds[MageAppType.free];
            }
        }

        [SerializeField, InspectorOrder(2.3), InspectorHidePrimary]
        System.Collections.Generic.Dictionary<MageAppType, string> _shortBundleIds;

        /// <summary>
        /// Replaces the dictionary with exactly three entries, for freemium, paid and free. Each
        /// entry is "dummy" joined to the type's ConvertToString text. Callers invoke this only
        /// when the dictionary is null, not when it exists but lacks a key.
        /// </summary>
        void __InitShortBundlesId()
        {
            _shortBundleIds = new System.Collections.Generic.Dictionary<MageAppType, string>()
            {
                {MageAppType.freemium, "dummy" + MageAppType.freemium.ConvertToString() },
                {MageAppType.paid, "dummy" + MageAppType.paid.ConvertToString() },
                {MageAppType.free, "dummy" + MageAppType.free.ConvertToString() }
            };
        }

        string GetShortBundleId(MageAppType appType)
        {
            if (_shortBundleIds == null)
            {
                __InitShortBundlesId();
            }
            return _shortBundleIds[appType];
        }

        /// <summary>
        /// Compares the given short id with the free, freemium and paid entries in turn, using
        /// ordinal string equality, and returns true on the first match. Other entries in the
        /// dictionary are not checked.
        /// </summary>
        public bool IsCurrentAppProduct(string shortBundleId)
        {
            if (_shortBundleIds == null)
            {
                __InitShortBundlesId();
            }
            var bundleId = _shortBundleIds[MageAppType.free];
            if (bundleId == shortBundleId)
                return true;
            bundleId = _shortBundleIds[MageAppType.freemium];
            if (bundleId == shortBundleId)
                return true;
            bundleId = _shortBundleIds[MageAppType.paid];
            if (bundleId == shortBundleId)
                return true;
            return false;
        }
        #region Android
        

        [NotSerialized]
        public bool isAndroid
        {
            // Fixed to true, so every InspectorShowIf("isAndroid") member below is always
            // displayed.
            get { return true; }
        }

        [NotSerialized]
        public bool isAndroidOBB
        {
            get { return false; }
        }

        /// <summary>
        /// Not created on access. googleProjectNumber reads and writes through the indexer, so this
        /// dictionary and an entry for the active type must already exist; _googlePublicKey has the
        /// same requirement.
        /// </summary>
        [SerializeField, InspectorHidePrimary]
        System.Collections.Generic.Dictionary<MageAppType, string> _googleProjectNumber;

        [ShowInInspector, InspectorOrder(7.1)]
        [InspectorDivider, InspectorMargin(12)]
        [InspectorShowIf("isAndroid")]
        [InspectorTooltip("Project number from the Google cloud service"), InspectorDisabled]
        public string googleProjectNumber
        {
            get
            {
                return _googleProjectNumber[_activeAppType];
            }
            private set {
                _googleProjectNumber[_activeAppType] = value;
            }
        }
        [SerializeField, InspectorHidePrimary]
        System.Collections.Generic.Dictionary<MageAppType, string> _googlePublicKey;

        [ShowInInspector, InspectorOrder(7.2)]
        [InspectorDisabled]
        [InspectorShowIf("isAndroid")]
        [InspectorTooltip("public key from the Android developer portal")]
        public string googlePublicKey
        {
            get {
                return _googlePublicKey[_activeAppType];
            }
            private set
            {
                _googlePublicKey[_activeAppType] = value;
            }
        }

        [SerializeField, InspectorHidePrimary]
        System.Collections.Generic.Dictionary<MageAppType, bool> _splitBinary;

        [ShowInInspector, InspectorOrder(7.5)]
        [InspectorShowIf("isAndroid")]
        [InspectorMargin(10)]
        [InspectorHeader("APK Expansion")]
        public bool splitBinary
        {
            get {
                if(_splitBinary == null)
                {
                    // Created through DefValueForEnumKey on first access from either accessor.
                    // After that, reads and writes use the active type's entry, with false passed
                    // as the read fallback.
                    _splitBinary = new System.Collections.Generic.Dictionary<MageAppType, bool>().DefValueForEnumKey(false, false);
                }
                return _splitBinary.SafeGet(_activeAppType, false);
            }
            private set
            {
                if(_splitBinary == null)
                {
                    _splitBinary = new System.Collections.Generic.Dictionary<MageAppType, bool>().DefValueForEnumKey(false, false);
                }
                _splitBinary.SafeSet(_activeAppType, value);
            }
        }
        #endregion
    }
    #endregion
}
