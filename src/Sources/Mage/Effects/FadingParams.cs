namespace Mage.Effects
{
    /// <summary>
    /// Параметры затемнения экрана (ScreenFading).
    /// </summary>
    [System.Serializable]
    public class FadingParams
    {
    }
}
