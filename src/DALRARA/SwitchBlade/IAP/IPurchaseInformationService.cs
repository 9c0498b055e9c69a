/*
 * Fetches store product details asynchronously for a list of SKUs.
 */
using DALRARA.SwitchBlade.Util.Promise;
using System.Collections.Generic;

namespace DALRARA.SwitchBlade.IAP
{
    public interface IPurchaseInformationService
    {
        IPromise<IList<IPurchasableProduct>> InfoForSkus(IList<string> skus);
    }
}
