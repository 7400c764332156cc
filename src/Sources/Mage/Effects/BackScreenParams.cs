namespace Mage.Effects
{
    /// <summary>
    /// Параметры фона затемнения под UIView.
    /// </summary>
    [System.Serializable]
    public class BackScreenParams
    {
    }
}
