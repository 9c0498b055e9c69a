/*
 * Attempts to purchase a SKU and returns a promise for the attempt.
 */
using DALRARA.SwitchBlade.Util.Promise;

namespace DALRARA.SwitchBlade.IAP
{
    public interface IPurchaseService
    {
        IPromise TryPurchaseWithSku(string sku);
    }
}
