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
        /// Ассет настроек Resources/subPath/name: сам ассет, если он есть в сборке,
        /// иначе новый экземпляр, состояние которого восстановлено из текстового ассета с тем же путем.
        /// ext - расширение файла ассета в проекте (Resources.Load его не использует).
        /// </summary>
        public static T CreateFromResources<T>(string subPath, string name, string ext) where T : ScriptableObject
        {
            string path = subPath + name;
            T asset = Resources.Load<T>(path);
            if (asset != null)
            {
                return asset;
            }
            TextAsset state = Resources.Load<TextAsset>(path);
            if (state == null)
            {
                return null;
            }
            asset = ScriptableObject.CreateInstance<T>();
            ((ISerializedObject)asset).RestoreState(state.text);
            return asset;
        }
    }
}
