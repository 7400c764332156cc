/// <summary>
/// Открытые UIView (флаги).
/// </summary>
[System.Flags]
public enum MageAppUIViewMode
{
    None = 0,
    ParentalGateView = 1 << 0,
    InAppView = 1 << 1,
    BuyFullVersionView = 1 << 2,
    CrossPromotionView = 1 << 3
}
