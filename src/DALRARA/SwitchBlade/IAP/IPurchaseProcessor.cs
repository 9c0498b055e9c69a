/*
 * Processes a purchase identified by a transaction string.
 */
namespace DALRARA.SwitchBlade.IAP
{
    public interface IPurchaseProcessor
    {
        void PurchaseProduct(string transaction);
    }
}
