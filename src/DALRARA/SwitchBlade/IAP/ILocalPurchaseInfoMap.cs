/*
 * Lists the local purchase infos, looks one up by SKU, and provides a separate default purchase
 * info.
 */
using System.Collections.Generic;

namespace DALRARA.SwitchBlade.IAP
{
    public interface ILocalPurchaseInfoMap
    {
        IEnumerable<ILocalPurchaseInfo> AllAvailableLocalPurchaseInfos { get; }
        ILocalPurchaseInfo GetLocalPurchaseInfoForSku(string sku);
        ILocalPurchaseInfo GetDefaultPurchaseInfo();
    }
}
