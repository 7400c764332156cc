using UnityEngine;
using FullSerializer;
using FullInspector;
using Mage;
using RENNOVIA.Services.CrossPromotion;

public partial class AppSettings : BaseScriptableObject<FullSerializerSerializer>
{
    /// <summary>
    /// Параметры перекрестного продвижения.
    /// </summary>
    [InspectorOrder(30), ShowInInspector]
    [InspectorMargin(20), InspectorHeader("Cross promotion")]
    [InspectorCategory("Services"), InspectorName("Promo")]
    public PromoSettings promo;

    /// <summary>
    /// Настройки перекрестного продвижения.
    /// </summary>
    [System.Serializable]
    public class PromoSettings
    {
        #region Cross promotion

        /// <summary>
        /// Время ожидания перед загрузкой бандлов нового языка.
        /// </summary>
        [InspectorOrder(.2), ShowInInspector]
        [InspectorMargin(5), InspectorComment(CommentType.None, "(сек) Время ожидания перед загрузкой бандлов нового языка.")]
        [SerializeField] int _loadNewLangDelay = 60;

        /// <summary>
        /// Время ожидания перед удалением неиспользуемых бандлов.
        /// </summary>
        [InspectorOrder(.3), ShowInInspector]
        [InspectorMargin(5), InspectorComment(CommentType.None, "(сек) Время ожидания перед удалением неиспользуемых бандлов.")]
        [SerializeField] int _unloadUnusedPromoDelay = 120;

        /// <summary>
        /// Позиция контейнера, в котором хранится встречка и в которую она выгружается по умолчанию.
        /// </summary>
        [InspectorOrder(.1), ShowInInspector]
        [InspectorMargin(5)]
        [InspectorComment(CommentType.None, "Позиция контейнера, в котором хранится встречка. " +
            "В эту же позицию встречка выгружается по умолчанию.")]
        public Vector3 containerPosition = new Vector3(-10000.0f, -10000.0f, +10000.0f);

        /// <summary>
        /// Включить аналитику частоты смены языка.
        /// </summary>
        [InspectorOrder(.4), ShowInInspector]
        [InspectorMargin(5)]
        [InspectorComment(CommentType.None, "Включить аналитику по сбору данных о частоте смены языка.")]
        public bool enableLangChangeAnalytics = true;

        /// <summary>
        /// Время ожидания перед загрузкой бандлов нового языка.
        /// </summary>
        public int loadNewLangDelay
        {
            // A Unity RemoteSettings key, when present, overrides the serialized
            // _loadNewLangDelay; otherwise the inspector value is used (60 seconds by default).
            // The HasKey check is what lets a missing key fall back, because GetInt on a missing
            // key yields 0 and the delay would collapse to zero. A key that exists but holds 0
            // still wins. The lookup runs on every read, so a value fetched later by
            // RemoteSettings takes effect at the next access.
            get { return RemoteSettings.HasKey(CrossConstants.loadNewLangDelayRSKey) ?
                                               RemoteSettings.GetInt(CrossConstants.loadNewLangDelayRSKey) : _loadNewLangDelay;
            }
        }

        /// <summary>
        /// Время ожидания перед удалением неиспользуемых бандлов.
        /// </summary>
        public float unloadUnusedPromoDelay
        {
            // Same override rule as loadNewLangDelay, but read as a float. The remote value may
            // carry fractions, while the serialized fallback is a whole number of seconds widened
            // to float (120 becomes 120.0). Changing the return type to int would truncate a
            // remote 90.5 to 90. Without the HasKey check, GetFloat on a missing key would give 0
            // instead of the fallback.
            get { return RemoteSettings.HasKey(CrossConstants.unloadUnusedPromoDelayRSKey) ?
                                               RemoteSettings.GetFloat(CrossConstants.unloadUnusedPromoDelayRSKey) : _unloadUnusedPromoDelay;
            }
        }
        #endregion


        #region Icon

        /// <summary>
        /// Настройки поведения иконки.
        /// </summary>
        [InspectorOrder(1.4), InspectorCollapsedFoldout]
        [InspectorComment(CommentType.None, "Настройки поведения иконки по умолчанию.")]
        [InspectorMargin(20), ShowInInspector]
        public PromoIconSettings iconSettings;

        /// <summary>
        /// Настройки иконки.
        /// </summary>
        [System.Serializable]
        public class PromoIconSettings
        {
            #region Animation

            /// <summary>
            /// Настройки анимации префаба.
            /// </summary>
            [InspectorCollapsedFoldout, ShowInInspector]
            [InspectorComment(CommentType.None, "Настройки анимации префаба по умолчанию.")]
            [InspectorMargin(20)]
            public PromoPrefabAnimationSettings animation;
            #endregion

            /// <summary>
            /// Создавать иконку во включенном состоянии?
            /// </summary>
            [InspectorMargin(5), ShowInInspector]
            [InspectorComment(CommentType.None, "Создавать копии иконок во включенном состоянии.")]
            public bool autoEnable = true;

            /// <summary>
            /// Автоматически проигрывать анимацию при создании иконки.
            /// </summary>
            [InspectorMargin(5), ShowInInspector]
            [InspectorComment(CommentType.None, "Автоматически запускать анимацию при создании иконки.")]
            public bool autoRunAnimation = true;

            /// <summary>
            /// Параметры эффекта нажатия на иконку.
            /// </summary>
            [InspectorCollapsedFoldout, ShowInInspector]
            [InspectorComment(CommentType.None, "Параметры эффекта нажатия на иконку.")]
            [InspectorMargin(20)]
            public TouchEffectParameters touchEffect;
        }
        #endregion


        #region Animation

        /// <summary>
        /// Настройки анимации префаба.
        /// </summary>
        [System.Serializable]
        public class PromoPrefabAnimationSettings
        {
            /// <summary>
            /// Автоматический запуск стартовой анимации.
            /// </summary>
            [ShowInInspector]
            [InspectorTooltip("Автоматический запуск стартовой анимации.")]
            public bool autoIntro = CrossConstants.defaultAnimAutoIntro;

            /// <summary>
            /// Автоматический запуск фоновой анимации.
            /// </summary>
            [ShowInInspector]
            [InspectorTooltip("Автоматический запуск фоновой анимации.")]
            public bool autoBackground = CrossConstants.defaultAnimAutoBackground;

            /// <summary>
            /// Начинать ли с intro клипа.
            /// </summary>
            [InspectorShowIf("_noAutoAnimation")]
            [InspectorTooltip("Будет ли использоваться intro клип? Если да, первоначальное состояние префаба будет " +
                "сброшено к первому кадру этого клипа, в противном случае - к первому кадру клипа background.")]
            public bool startWithIntro = true;

            /// <summary>
            /// Минимальная задержка между запусками фоновой анимации.
            /// </summary>
            [InspectorShowIf("autoBackground")]
            [InspectorTooltip("Минимальная задержка между запусками фоновой анимации.")]
            public float minDelay = CrossConstants.defaultAnimMinDelay;

            /// <summary>
            /// Максимальная задержка между запусками фоновой анимации.
            /// </summary>
            [InspectorShowIf("autoBackground")]
            [InspectorTooltip("Максимальная задержка между запусками фоновой анимации.")]
            public float maxDelay = CrossConstants.defaultAnimMaxDelay;

            /// <summary>
            /// Автоматические анимации отключены.
            /// </summary>
            bool _noAutoAnimation
            {
                // True only when both automatic animations are off. InspectorShowIf on
                // startWithIntro looks this property up by its name as a string, so renaming it
                // breaks that condition without a compile error. Example: autoIntro = false,
                // autoBackground = true gives false, so startWithIntro is hidden while minDelay
                // and maxDelay are shown.
                get { return !autoIntro && !autoBackground; }
            }
        }
        #endregion


        #region Banner

        /// <summary>
        /// Настройки поведения баннера.
        /// </summary>
        [InspectorCollapsedFoldout]
        [InspectorOrder(1.5), InspectorComment(CommentType.None, "Настройки поведения баннера.")]
        [InspectorMargin(20), ShowInInspector]
        public PromoBannerSettings bannerSettings;

        /// <summary>
        /// Настройки самого баннера.
        /// </summary>
        [System.Serializable]
        public class PromoBannerSettings
        {
            #region Basic

            /// <summary>
            /// Тип баннера в системе менюшек.
            /// </summary>
            [InspectorOrder(.3), ShowInInspector]
            [InspectorComment(CommentType.None, "Тип баннера в системе менюшек.")]
            [InspectorMargin(10)]
            public MageAppUIViewMode uiViewMode = MageAppUIViewMode.CrossPromotionView;

            /// <summary>
            /// Использовать стандартный UI контейнер для баннера.
            /// </summary>
            [InspectorOrder(.3), ShowInInspector]
            [InspectorComment(CommentType.None, "Использовать стандартный UI Container для баннеров.")]
            public bool useDefaultUIContainer = true;

            /// <summary>
            /// Применить дополнительный скейл к баннеру.
            /// </summary>
            [InspectorOrder(.3), ShowInInspector]
            [InspectorComment(CommentType.None, "Применить дополнительный скейл к баннеру.")]
            public Vector3 additionalScale = Vector3.one;
            #endregion

            #region Animation

            /// <summary>
            /// Настройки анимации префаба.
            /// </summary>
            [InspectorCollapsedFoldout, ShowInInspector]
            [InspectorComment(CommentType.None, "Настройки анимации баннера.")]
            [InspectorMargin(20)]
            public PromoPrefabAnimationSettings animation;
            #endregion

            #region Touch reactions

            /// <summary>
            /// Параметры эффекта нажатия на кнопку открытия страницы приложения.
            /// </summary>
            [InspectorCollapsedFoldout, ShowInInspector]
            [InspectorComment(CommentType.None, "Параметры эффекта нажатия на кнопку перехода.")]
            [InspectorMargin(20)]
            public TouchEffectParameters appLinkBtnTouchEffect;

            /// <summary>
            /// Параметры эффекта нажатия на кнопку закрытия менюшки со встречкой.
            /// </summary>
            [InspectorCollapsedFoldout, ShowInInspector]
            [InspectorComment(CommentType.None, "Параметры эффекта нажатия на кнопку закрытия менюхи.")]
            [InspectorMargin(20)]
            public TouchEffectParameters closeBtnTouchEffect;
            #endregion

            #region Предустановленные пути

            /// <summary>
            /// Путь к прейбу баннера по умолчанию в Resources.
            /// </summary>
            [InspectorOrder(.1), ShowInInspector]
            [InspectorComment(CommentType.None, "Путь к баннеру по умолчанию в Resources.")]
            public string uriDefaultBanner
            { get { return "UI/cp_default_banner"; } }

            /// <summary>
            /// Путь к файлу с настройками баннера в Resources.
            /// </summary>
            [InspectorOrder(.2), ShowInInspector]
            [InspectorComment(CommentType.None, "Путь к файлу с настройками баннера в Resources.")]
            public string uriSettingsAsset
            { get { return "UI/cp_banner_settings"; } }
            #endregion
        }
        #endregion
    }
}
