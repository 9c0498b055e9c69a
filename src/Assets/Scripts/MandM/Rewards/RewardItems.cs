using System;
using System.Collections.Generic;

public static class RewardTypes
{
    public const int NONE = 0;
}

[Serializable]
public class FixedCharacterReward
{
    public string characterId;
    public int level = 1;
    public int starTier = 1;
}

[Serializable]
public class FixedWeaponReward
{
    public string weaponId;
    public int level = 1;
    public int starTier = 1;
}

[Serializable]
public class FixedCrystalReward
{
    public string crystalId;
}

[Serializable]
public class LotteryCharacterReward : ILotteryReward
{
    public float percentChance;
    public List<CharacterRewardTag> characterRewardTags = new List<CharacterRewardTag>();
    public int starTier = 1;

    public float PercentChance => percentChance;
}

[Serializable]
public class LotteryWeaponReward : ILotteryReward
{
    public float percentChance;
    public List<WeaponRewardTag> weaponRewardTags = new List<WeaponRewardTag>();
    public int starTier = 1;
    public int level = 1;

    public float PercentChance => percentChance;
}

[Serializable]
public class LotteryCrystalReward : ILotteryReward
{
    public float percentChance;
    public List<CrystalRewardTag> crystalRewardTags = new List<CrystalRewardTag>();

    public float PercentChance => percentChance;
}

[Serializable]
public class FixedRewards : IFixedRewards
{
    public List<FixedCharacterReward> fixedCharacterRewards = new List<FixedCharacterReward>();
    public List<FixedWeaponReward> fixedWeaponRewards = new List<FixedWeaponReward>();
    public List<FixedCrystalReward> fixedCrystalRewards = new List<FixedCrystalReward>();
    public List<Currency> currencyRewards = new List<Currency>();
    public bool isCrystalReadyToOpen;
    public int xpReward;

    public FixedRewards()
    {
    }

    public FixedRewards(IFixedRewards source)
    {
        if (source == null)
        {
            return;
        }
        fixedCharacterRewards.AddRange(source.FixedCharacterRewards);
        fixedWeaponRewards.AddRange(source.FixedWeaponRewards);
        fixedCrystalRewards.AddRange(source.FixedCrystalRewards);
        currencyRewards.AddRange(source.CurrencyRewards);
        isCrystalReadyToOpen = source.IsCrystalReadyToOpen;
        xpReward = source.XPReward;
    }

    public List<FixedCharacterReward> FixedCharacterRewards => fixedCharacterRewards;
    public List<FixedWeaponReward> FixedWeaponRewards => fixedWeaponRewards;
    public List<FixedCrystalReward> FixedCrystalRewards => fixedCrystalRewards;
    public List<Currency> CurrencyRewards => currencyRewards;

    public bool IsCrystalReadyToOpen
    {
        get { return isCrystalReadyToOpen; }
        set { isCrystalReadyToOpen = value; }
    }

    public int XPReward
    {
        get { return xpReward; }
        set { xpReward = value; }
    }
}

[Serializable]
public class LotteryRewards : ILotteryRewards
{
    public List<LotteryCharacterReward> lotteryCharacterRewards = new List<LotteryCharacterReward>();
    public List<LotteryWeaponReward> lotteryWeaponRewards = new List<LotteryWeaponReward>();
    public List<LotteryCrystalReward> lotteryCrystalRewards = new List<LotteryCrystalReward>();
    public bool isCrystalReadyToOpen;
    public int minRoll = 1;
    public int maxRoll = 1;

    public LotteryRewards()
    {
    }

    public LotteryRewards(ILotteryRewards source)
    {
        if (source == null)
        {
            minRoll = 0;
            maxRoll = 0;
            return;
        }
        lotteryCharacterRewards.AddRange(source.LotteryCharacterRewards);
        lotteryWeaponRewards.AddRange(source.LotteryWeaponRewards);
        lotteryCrystalRewards.AddRange(source.LotteryCrystalRewards);
        isCrystalReadyToOpen = source.IsCrystalReadyToOpen;
        minRoll = source.MinRoll;
        maxRoll = source.MaxRoll;
    }

    public List<LotteryCharacterReward> LotteryCharacterRewards => lotteryCharacterRewards;
    public List<LotteryWeaponReward> LotteryWeaponRewards => lotteryWeaponRewards;
    public List<LotteryCrystalReward> LotteryCrystalRewards => lotteryCrystalRewards;

    public bool IsCrystalReadyToOpen
    {
        get { return isCrystalReadyToOpen; }
        set { isCrystalReadyToOpen = value; }
    }

    public int MinRoll => minRoll;
    public int MaxRoll => maxRoll;
}
