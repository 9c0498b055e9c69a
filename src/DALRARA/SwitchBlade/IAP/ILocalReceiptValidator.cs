/*
 * Validates a purchase receipt locally, given the transaction ID and the product ID.
 */
namespace DALRARA.SwitchBlade.IAP
{
    public interface ILocalReceiptValidator
    {
        LocalReceiptValidationResult ValidatePurchaseReceipt(string receipt, string transactionID, string productID);
    }
}
