namespace Mage
{
    /// <summary>
    /// Параметры эффекта нажатия.
    /// </summary>
    [System.Serializable]
    public class TouchEffectParameters
    {
    }
}
