/// <summary>
/// Pairs a fixed reward with a lottery reward.
/// </summary>
public struct RewardInformation
{
	public IFixedRewards fixedReward;
	public ILotteryRewards lotteryReward;
}
