/*
 * Kinds of purchase: consumable, non-consumable or subscription.
 */
namespace DALRARA.SwitchBlade.IAP
{
    public enum PurchaseDurability
    {
        Consumable,
        NonConsumable,
        Subscription
    }
}
