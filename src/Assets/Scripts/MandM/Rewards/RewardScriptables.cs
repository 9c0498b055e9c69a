using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Rewards/Fixed Rewards")]
public class FixedRewardsScriptable : ScriptableObject, IFixedRewards
{
    [SerializeField] private FixedRewards rewards = new FixedRewards();

    public List<FixedCharacterReward> FixedCharacterRewards => rewards.FixedCharacterRewards;
    public List<FixedWeaponReward> FixedWeaponRewards => rewards.FixedWeaponRewards;
    public List<FixedCrystalReward> FixedCrystalRewards => rewards.FixedCrystalRewards;
    public bool IsCrystalReadyToOpen => rewards.IsCrystalReadyToOpen;
    public int XPReward => rewards.XPReward;
    public List<Currency> CurrencyRewards => rewards.CurrencyRewards;
}

[CreateAssetMenu(menuName = "Rewards/Lottery Rewards")]
public class LotteryRewardsScriptable : ScriptableObject, ILotteryRewards
{
    [SerializeField] private LotteryRewards rewards = new LotteryRewards();

    public List<LotteryCharacterReward> LotteryCharacterRewards => rewards.LotteryCharacterRewards;
    public List<LotteryWeaponReward> LotteryWeaponRewards => rewards.LotteryWeaponRewards;
    public List<LotteryCrystalReward> LotteryCrystalRewards => rewards.LotteryCrystalRewards;
    public bool IsCrystalReadyToOpen => rewards.IsCrystalReadyToOpen;
    public int MinRoll => rewards.MinRoll;
    public int MaxRoll => rewards.MaxRoll;
}
