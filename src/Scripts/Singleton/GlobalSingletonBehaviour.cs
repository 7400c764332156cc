using UnityEngine;

/// <summary>
/// Глобальный синглтон: создается при первом обращении и живет между загрузками сцен.
/// Повторные экземпляры уничтожаются.
/// </summary>
public class GlobalSingletonBehaviour<T> : MonoBehaviour where T : GlobalSingletonBehaviour<T>
{
    private static T _instance;

    public static T instance
    {
        get
        {
            // With no instance yet, a new GameObject is created. Its Awake runs inside
            // AddComponent and assigns _instance as well.
            if (_instance == null)
            {
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        // A second copy, for example from a reloaded scene, destroys its own object. DoAwake runs
        // only for the kept copy.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = (T)this;
        // Unity keeps only root objects across scene loads.
        DontDestroyOnLoad(gameObject);
        DoAwake();
    }

    /// <summary>
    /// Инициализация единственного экземпляра.
    /// </summary>
    protected virtual void DoAwake()
    {
    }
}
