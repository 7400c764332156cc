namespace Mage
{
    /// <summary>
    /// Настройки проекта по платформам.
    /// </summary>
    public class PrjSettings
    {
        private static PrjSettings _instance;

        public static PrjSettings instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PrjSettings();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Настройки активной платформы.
        /// </summary>
        public readonly PrjPlatformSettings activePlatformSettings = new PrjPlatformSettings();

        /// <summary>
        /// Имя ассета для активной платформы: имя и суффикс платформы ("AppSettings" -> "AppSettings-android").
        /// </summary>
        public static string GetAssetNameToActivePlatform(string assetName)
        {
            return assetName + "-" + MgUnityHelper.platform.ConvertToString();
        }

        /// <summary>
        /// Настройки платформы.
        /// </summary>
        public class PrjPlatformSettings
        {
            /// <summary>
            /// Мобильные платформы используют мультитач.
            /// </summary>
            public bool usingInputMT = true;
        }
    }
}
