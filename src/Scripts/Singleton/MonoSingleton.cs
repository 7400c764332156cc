using UnityEngine;

/// <summary>
/// Синглтон сцены: компонент из сцены, а если его нет - новый объект с ним.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            // The cached instance is reused until it is destroyed. Unity's null check then turns
            // true and a new lookup runs.
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }
}
