using UnityEngine;

/// <summary>
/// Синглтон сцены. С [MonoBehaviourSingleton(OnlyActive = true)] Instance - только активный компонент
/// сцены или null; без него при отсутствии компонента создается новый объект с ним.
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    /// <summary>
    /// Read once per T from its attribute, including inherited ones.
    /// </summary>
    private static readonly bool _onlyActive = IsOnlyActive();

    public static T Instance
    {
        get
        {
            // With OnlyActive set, a cached instance that was disabled is looked up again.
            // FindObjectOfType skips inactive objects, so the result can be null.
            if (_instance == null || (_onlyActive && !_instance.isActiveAndEnabled))
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null && !_onlyActive)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    private static bool IsOnlyActive()
    {
        var attrs = typeof(T).GetCustomAttributes(typeof(MonoBehaviourSingletonAttribute), true);
        return attrs.Length > 0 && ((MonoBehaviourSingletonAttribute)attrs[0]).OnlyActive;
    }
}
