/// <summary>
/// Carries a mutable star tier number returned from wrappers' TryResolve.
/// </summary>
public class SelectableStarTier
{
    private int tier;

    public SelectableStarTier(int tier)
    {
        Tier = tier;
    }

    public int Tier 
    {
        get { return tier; }
        set { tier = value; }
    }
}
