/// <summary>
/// A lottery reward's chance, given as a percentage.
/// </summary>
public interface ILotteryReward
{
    float PercentChance { get; }
}
