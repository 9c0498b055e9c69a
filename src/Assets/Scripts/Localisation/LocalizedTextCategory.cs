/// <summary>
/// Groups localized text into categories whose integer values are spaced ten apart.
/// </summary>
public enum LocalizedTextCategory : int
{
    menu = 0,
    content = 10,
    shop = 20,
    credits = 30
}
