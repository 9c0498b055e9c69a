/*
 * Local description of a purchasable SKU and its durability.
 */
namespace DALRARA.SwitchBlade.IAP
{
    public interface ILocalPurchaseInfo
    {
        string Sku { get; }
        PurchaseDurability Durability { get; }
    }
}
