namespace DALRARA.SwitchBlade.IAP
{
    public enum PurchaseFailedReason
    {
        Unknown,
        ExistingPurchasePending,
        PaymentDeclined,
        ProductUnavailable,
        PurchasingUnavailable,
        SignatureInvalid,
        UserCancelled
    }
}
