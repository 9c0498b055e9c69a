/*
 * Lottery reward pools for characters, weapons and crystals, a crystal readiness flag, and MinRoll
 * and MaxRoll bounds.
 */
using System.Collections.Generic;

public interface ILotteryRewards
{
    List<LotteryCharacterReward> LotteryCharacterRewards { get; }
    List<LotteryWeaponReward> LotteryWeaponRewards { get; }
    List<LotteryCrystalReward> LotteryCrystalRewards { get; }
    bool IsCrystalReadyToOpen { get; }

    int MinRoll { get; }
    int MaxRoll { get; }
}
