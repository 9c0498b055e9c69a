/*
 * A completed purchase that extends the product details with the transaction ID, quantity, raw
 * receipt and local validation result.
 */
namespace DALRARA.SwitchBlade.IAP
{
    public interface IPurchasedProduct : IPurchasableProduct
    {
        string TransactionIdentifier { get; }
        int Quantity { get; }
        string RawTransactionReceipt { get; }
        LocalReceiptValidationResult LocalReceiptValidationResult { get; }
    }
}
