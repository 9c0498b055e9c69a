/*
 * Store product details: SKU, localized title and description, and the price as both formatted
 * text and a decimal, plus the ISO currency code.
 */
namespace DALRARA.SwitchBlade.IAP
{
    public interface IPurchasableProduct
    {
        string Sku { get; }
        string LocalizedTitle { get; }
        string LocalizedDescription { get; }
        string LocalizedPriceAndCurrencyCode { get; }
        decimal LocalizedPrice { get; }
        string ISOCurrencyCode { get; }
    }
}
