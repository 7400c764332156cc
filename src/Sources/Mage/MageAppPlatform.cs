/// <summary>
/// Платформа исполнения.
/// </summary>
public enum MageAppPlatform
{
    android,
    ios
}
