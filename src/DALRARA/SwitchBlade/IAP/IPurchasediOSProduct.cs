/*
 * An iOS purchase that adds the app receipt.
 */
namespace DALRARA.SwitchBlade.IAP
{
    public interface IPurchasediOSProduct : IPurchasedProduct
    {
        string AppReceipt {get;}
    }
}
