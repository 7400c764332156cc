/// <summary>
/// Режим затемнения экрана (MgScreenFaderController).
/// </summary>
public enum MageAppFadingMode
{
    /// <summary>
    /// Экран проявляется из затемнения.
    /// </summary>
    In,

    /// <summary>
    /// Экран затемняется и остается затемненным до следующего режима.
    /// </summary>
    OutContinued
}
