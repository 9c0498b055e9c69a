using System.Collections.Generic;

public struct LotteryChanceRewardComp
{
	public List<IUIItemResource> Rewards;
	public float Chance;

	public LotteryChanceRewardComp(List<IUIItemResource> Rewards, float Chance)
	{
		this.Rewards = Rewards;
		this.Chance = Chance;
	}
}
