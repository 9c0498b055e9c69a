/// <summary>
/// Says whether a shop feature uses real money or virtual currency.
/// </summary>
public enum ShopFeatureMode
{
    RealCurrency,
    VirtalCurrency
}
