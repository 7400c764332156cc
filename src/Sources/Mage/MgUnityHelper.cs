using FullInspector;
using UnityEngine;

namespace Mage
{
    /// <summary>
    /// Платформа исполнения и загрузка ассетов настроек из Resources.
    /// </summary>
    public static class MgUnityHelper
    {
        public static MageAppPlatform platform
        {
            get
            {
#if UNITY_IOS
                return MageAppPlatform.ios;
#else
                return MageAppPlatform.android;
#endif
            }
        }

        /// <summary>
        /// Ассет настроек Resources/subPath/name: новый экземпляр, состояние которого восстановлено из текстового ассета.
        /// ext - расширение файла ассета в проекте (Resources.Load его не использует).
        /// </summary>
        public static T CreateFromResources<T>(string subPath, string name, string ext) where T : ScriptableObject
        {
            T asset = ScriptableObject.CreateInstance<T>();
            ((ISerializedObject)asset).RestoreState(Resources.Load<TextAsset>(subPath + name).text);
            return asset;
        }
    }
}
