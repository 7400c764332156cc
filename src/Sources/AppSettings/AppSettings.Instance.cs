/*
 * Loads the AppSettings asset for the active platform from resources on first access and caches
 * it, falling back to a fresh empty instance if loading throws.
 */
using Mage;
using UnityEngine;

public partial class AppSettings
{
    private const string appConfigFolderPath = "Assets/AppConfig/";

    private const string assetName = "AppSettings";
    private const string subPath = "Settings/";

    private const string bundleVersionPattern = "^([\\d\\.]+)$";

    private static string assetNameSuffix
    {
        get { return PrjSettings.GetAssetNameToActivePlatform(string.Empty); }
    }

    /// <summary>
    /// Имя ассета с учетом суффикса платформы.
    /// </summary>
    /// <value>The name of the asset full.</value>
    public static string assetFullName
    {
        get { return PrjSettings.GetAssetNameToActivePlatform(assetName); }
    }

    private static AppSettings _instance;

    /// <summary>
    /// Instance of AppSettings.
    /// </summary>
    public static AppSettings instance
    {
        get
        {
            try
            {
                if(_instance == null)
                {
                    // If this returns null, the field stays null, null is returned, and the next
                    // access tries loading again.
                    _instance = MgUnityHelper.CreateFromResources<AppSettings>(subPath, assetFullName, ".asset");
                }
            }
            catch
            {
                // The exception is discarded and the empty instance is cached, so later accesses
                // stop trying to load the asset.
                _instance = ScriptableObject.CreateInstance<AppSettings>();
            }
            return _instance;
        }
    }
}
