/// <summary>
/// Names one cooldown for each reward currency: coins, space bucks and crystals.
/// </summary>
public enum VideoAdCooldownType
{
    CoinRewardCooldown,
    SpaceBucksRewardCooldown,
    CrystalRewardCooldown,
}
