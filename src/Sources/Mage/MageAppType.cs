/// <summary>
/// Тип сборки приложения.
/// </summary>
public enum MageAppType
{
    /// <summary>
    /// Numbered 0 to 3 in this order; reordering changes each value's number.
    /// </summary>
    free,
    freemium,
    paid,
    admob
}
