/// <summary>
/// Reward tags grouped by value range: categories from 0, colours from 10, internal tiers from 20,
/// and pool tags from 40.
/// </summary>
public enum WeaponRewardTag
{
    CategoryAbility,
    CategoryWeapon,
    ColourBlue = 10,
    ColourRed,
    ColourPurple,
    ColourGreen,
    InternalTierS = 20,
    InternalTierA,
    InternalTierB,
    InternalTierC,
    InternalTierD,
    PermanentWeapon = 40,
    GeneralPool
}
