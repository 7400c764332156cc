/*
 * Holds the UI settings of AppSettings: language support, the default language, Resources paths,
 * the click sound and the screen sleep timeout. The default-language setter checks its value
 * against supportedLang, which fills itself with every MageAppUILang value when read. Both
 * language setters clear the cached defaultLangStr, so the next read converts the current language
 * again. The capitalised properties are obsolete aliases of the lowercase ones.
 */
using System;
using System.Collections.Generic;
using Mage;
using UnityEngine;
using FullInspector;
using FullSerializer;

public partial class AppSettings : BaseScriptableObject<FullSerializerSerializer>
{
    /// <summary>
    /// Настройка пользовательского интерфейса.
    /// </summary>
    [InspectorOrder(30), ShowInInspector]
    [InspectorMargin(20), InspectorHeader("Параметры UI: язык, Resources, UIView")]
    [InspectorCategory("UI"), InspectorName("UI")]
    public UISettings ui;

    [InspectorHidePrimary]
    [System.ObsoleteAttribute("use field: ui")]
    public UISettings UI
    {
        get { return ui; }
    }

    /// <summary>
    /// Настройка пользовательского интерфейса.
    /// </summary>
    [System.Serializable]
    public class UISettings
    {
        #region структура поддерживаемых языков

        /// <summary>
        /// Глобальная настройка мультиязычности.
        /// </summary>
        [SerializeField, InspectorHidePrimary]
        bool _isMultiLang = true;

        [InspectorComment(CommentType.None, "!R")]
        [ShowInInspector]
        public bool isMultiLang
        {
            get
            {
                return _isMultiLang;
            }
            private set
            {
                _isMultiLang = value;
                // Turning multi-language on resets the default to en and clears the cached string.
                // Turning it off leaves the default language unchanged.
                if(_isMultiLang)
                {
                    _defaultLang = MageAppUILang.en;
                    _defaultLangStr = string.Empty;
                }
            }
        }

        /// <summary>
        /// Язык по умолчанию.
        /// </summary>
        [SerializeField, InspectorHidePrimary]
        MageAppUILang _defaultLang = MageAppUILang.en;

        [InspectorComment(CommentType.None, "!R")]
        [ShowInInspector]
        public MageAppUILang defaultLang
        {
            get { return _defaultLang; }
            private set
            {
                // The cache is cleared before validation, so it is reset even when the value is
                // rejected.
                _defaultLangStr = string.Empty;
                // In multi-language mode with en supported, only en is accepted and anything else
                // logs an error. With en unsupported, another language is accepted only if
                // supportedLang marks it true. Outside multi-language mode, any value except en is
                // stored, and en is ignored without a message. For example, with multi-language on
                // and en supported, assigning any other language logs an error and keeps the
                // current value.
                if(_isMultiLang)
                {
                    if(supportedLang[MageAppUILang.en])
                    {
                        if(value == MageAppUILang.en)
                        {
                            _defaultLang = value;
                        }
                        else
                        {
                            Debug.LogError(MgUnityExtension.AddTime("AppSettings:DefaultLang: '") + value
                                + "' no suppoerted value!");
                        }
                    }
                    else if(value != MageAppUILang.en && supportedLang[value])
                    {
                        _defaultLang = value;
                    }
                    else
                    {
                        Debug.LogError(MgUnityExtension.AddTime("AppSettings:DefaultLang: '") + value
                            + "' is not suppoerted lang!");
                    }
                }
                else if(value != MageAppUILang.en)
                {
                    _defaultLang = value;
                }
            }
        }

        string _defaultLangStr = string.Empty;

        public string defaultLangStr
        {
            get
            {
                if(string.IsNullOrEmpty(_defaultLangStr))
                {
                    _defaultLangStr = defaultLang.ConvertToString();
                }
                return _defaultLangStr;
            }
        }

        const int langCount = 19;

        [SerializeField, InspectorHidePrimary]
        Dictionary<MageAppUILang, bool> _supportedLang;

        /// <summary>
        /// Поддерживаемые языки.
        /// </summary>
        [InspectorShowIf("_isMultiLang"), ShowInInspector]
        public Dictionary<MageAppUILang, bool> supportedLang
        {
            get
            {
                // Repairs the dictionary while it is null or holds fewer than langCount (19)
                // entries: missing enum values are added as false and en is forced to true. Once
                // it has 19 or more entries it is returned untouched, so en can then read false.
                if(_supportedLang == null || _supportedLang.Count < langCount)
                {
                    if(_supportedLang == null)
                    {
                        _supportedLang = new Dictionary<MageAppUILang, bool>();
                    }
                    foreach(MageAppUILang lang in Enum.GetValues(typeof(MageAppUILang)))
                    {
                        if(!_supportedLang.ContainsKey(lang))
                        {
                            _supportedLang.Add(lang, false);
                        }
                    }
                    _supportedLang[MageAppUILang.en] = true;
                }
                return _supportedLang;
            }
            private set
            {
                // Only a non-null dictionary with exactly 19 entries is accepted. Anything else is
                // ignored and the current dictionary is kept.
                if(value != null && value.Count == langCount)
                {
                    _supportedLang = value;
                  }
            }
        }
        #endregion

        #region UI Ресурсы

        /// <summary>
        /// Obsolete capitalised alias that forwards to uriHome. UriTexts, UriTextures and UriSounds
        /// below forward the same way.
        /// </summary>
        [System.ObsoleteAttribute("AppSettings.UI.Nested.cs - use property uriHome")]
        public string UrlHome
        {
            get { return uriHome; }
        }
        /// <summary>
        /// Ссылка на домашнюю страницу.
        /// </summary>
        [ShowInInspector, InspectorMargin(12)]
        [InspectorComment(CommentType.None, "Сайт: домашняя страница")]
        public string uriHome
        {
            get { return "http://homepage.example"; }
        }

        [System.ObsoleteAttribute("AppSettings.UI.Nested.cs - use property uriTexts")]
        public string UriTexts
        {
            get { return uriTexts; }
        }
        /// <summary>
        /// Путь к папке с текстовыми данными.
        /// </summary>
        [ShowInInspector]
        [InspectorComment(CommentType.None, "Путь к текстовым assets в Resources")]
        public string uriTexts
        {
            get { return "UI/Texts/"; }
        }

        [System.ObsoleteAttribute("AppSettings.UI.Nested.cs - use property uriTextures")]
        public string UriTextures
        {
            get { return uriTextures; }
        }
        /// <summary>
        /// Путь к папке с текстурами.
        /// </summary>
        [ShowInInspector]
        [InspectorComment(CommentType.None, "Путь к текстурам в Resources")]
        public string uriTextures
        {
            get { return "UI/Textures/"; }
        }

        [System.ObsoleteAttribute("AppSettings.UI.Nested.cs - use property uriSounds")]
        public string UriSounds
        {
            get { return uriSounds; }
        }
        /// <summary>
        /// Путь к папке с аудиоэффектами.
        /// </summary>
        [ShowInInspector]
        [InspectorComment(CommentType.None, "Путь к звуковым эффектам в Resources")]
        public string uriSounds
        {
            get { return "UI/Sounds/"; }
        }


        [NonSerialized]
        string _clickName = "SingleClick";

        /// <summary>
        /// Имя аудиофайла клика.
        /// </summary>
        [ShowInInspector]
        [InspectorComment(CommentType.None, "Имя аудиофайла клика")]
        public string clickName
        {
            get { return _clickName; }
            private set
            {
                // Null or empty input falls back to "SingleClick", so this setter never stores an
                // empty name.
                if(!string.IsNullOrEmpty(value))
                {
                    _clickName = value;
                }
                else
                {
                    _clickName = "SingleClick";
                }
            }
        }

        [ShowInInspector]
        public string uriClick
        {
            // Joins the sounds folder and the clip name. For example, "UI/Sounds/" + "SingleClick"
            // gives "UI/Sounds/SingleClick".
            get { return uriSounds + clickName; }
        }
        #endregion

        /// <summary>
        /// The inspector range of -2 to 300 covers the two SleepTimeout constants named in the
        /// comment. The default is SleepTimeout.NeverSleep.
        /// </summary>
        [InspectorComment(CommentType.None, "Screen SleepTimeout.NeverSleep = -1 or SleepTimeout.SystemSetting = -2")]
        [InspectorRange(-2f, 300f)]
        public int sleepTimeout = SleepTimeout.NeverSleep;
    }
}
