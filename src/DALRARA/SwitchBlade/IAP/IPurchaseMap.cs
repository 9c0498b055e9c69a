/*
 * Enumerates every SKU available for purchase.
 */
using System.Collections.Generic;

namespace DALRARA.SwitchBlade.IAP
{
    public interface IPurchaseMap
    {
        IEnumerable<string> AllAvailablePurchaseSkus { get; }
    }
}
