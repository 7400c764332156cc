/// <summary>
/// Магазин приложений (std - магазин платформы по умолчанию).
/// </summary>
public enum MageAppStore
{
    std,
    google,
    apple
}
