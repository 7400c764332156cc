using System;

/// <summary>
/// Параметры MonoBehaviourSingleton: OnlyActive - Instance только среди активных компонентов сцены.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class MonoBehaviourSingletonAttribute : Attribute
{
    /// <summary>
    /// Defaults to false, so by default Instance creates a component when none is found.
    /// </summary>
    public bool OnlyActive { get; set; }
}
