/*
 * Adds the received items of an IPurchasedProduct to an analytics Product.
 */
using DeltaDNA;
using DALRARA.SwitchBlade.IAP;

public interface IDeltaDNAPurchasedProductBuilder
{
    void AddReceivedProducts(Product productToAddTo, IPurchasedProduct purchasedProduct);
}
