using SwitchBlade.Core.Data;

public class PlayerProfileManager
{
    private const string kProfileKey = "profile";
    private const string kTopTierDropRateModifierKey = "topTierDropRateModifier";
    private const float kDefaultTopTierDropRateModifier = 1f;

    private readonly MMMSaveManager saveManager;
    private readonly IMutableDataContainer profile;

    public PlayerProfileManager(MMMSaveManager saveManager)
    {
        this.saveManager = saveManager;
        profile = saveManager.ReadSection(kProfileKey);
    }

    public float TopTierDropRateModifier
    {
        get { return (float)profile.GetDoubleValue(kTopTierDropRateModifierKey, kDefaultTopTierDropRateModifier); }
        set
        {
            profile.SetValue(kTopTierDropRateModifierKey, (double)value);
            saveManager.WriteSection(kProfileKey, profile);
        }
    }

    public void ResetTopTierDropRateModifier()
    {
        TopTierDropRateModifier = kDefaultTopTierDropRateModifier;
    }
}
