/*
 * Finds components in the loaded scenes. Components lazily yields what Object.FindObjectsOfType
 * returns, skipping disabled Behaviours unless include_disabled is set. FirstComponent takes the
 * first result, or null when there is none.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Поиск компонентов в сцене.
/// </summary>
public static class SceneObjects
{
    public static T FirstComponent<T>(bool include_inactive = false, bool include_disabled = false) where T : Component
    {
        foreach (T component in Components<T>(include_inactive, include_disabled))
        {
            return component;
        }
        return null;
    }

    public static IEnumerable<T> Components<T>(bool include_inactive = false, bool include_disabled = false) where T : Component
    {
        foreach (T component in Object.FindObjectsOfType<T>(include_inactive))
        {
            Behaviour behaviour = component as Behaviour;
            // Only Behaviours are checked for enabled; any other component type always passes this
            // filter.
            if (include_disabled || behaviour == null || behaviour.enabled)
            {
                yield return component;
            }
        }
    }
}
