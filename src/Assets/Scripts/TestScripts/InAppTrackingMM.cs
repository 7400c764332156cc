/// <summary>
/// Lists in-app purchase actions, from None, Close and Restore to the purchase kinds.
/// </summary>
[System.Serializable]
public enum IAPAction
{
    None,
    Close,
    Restore,
    Purchase,
    PurchaseFull,
    PurchaseAll,
    PurchasePick
}
