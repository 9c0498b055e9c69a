/*
 * Grants a compensation for a purchased product, returns a bool result, and can flag the
 * compensation as the default one.
 */
namespace DALRARA.SwitchBlade.IAP
{
    public interface IPurchaseCompensator
    {
        bool CompensateForPurchase(IPurchasedProduct product, ILocalPurchaseInfo compensation, bool isDefaultCompensation = false);
    }
}
