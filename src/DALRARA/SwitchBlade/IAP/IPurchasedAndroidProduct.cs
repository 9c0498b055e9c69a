/*
 * An Android purchase that adds the receipt data and its signature.
 */
namespace DALRARA.SwitchBlade.IAP
{
    public interface IPurchasedAndroidProduct : IPurchasedProduct
    {
        string PurchaseReceiptData { get; }
        string PurchaseReceiptSignature { get; }
    }
}
