/*
 * Handles a purchased product once its purchase has completed.
 */
namespace DALRARA.SwitchBlade.IAP
{
    public interface IPurchaseCompleteProcessor
    {
        void ProcessPurchase(IPurchasedProduct product);
    }
}
