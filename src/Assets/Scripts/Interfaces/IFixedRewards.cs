/*
 * Fixed reward lists for characters, weapons and crystals, an XP amount and currencies, plus a
 * flag for whether a crystal is ready to open.
 */
using System.Collections.Generic;

public interface IFixedRewards
{
    List<FixedCharacterReward> FixedCharacterRewards { get; }
    List<FixedWeaponReward> FixedWeaponRewards { get; }
    List<FixedCrystalReward> FixedCrystalRewards { get; }
    bool IsCrystalReadyToOpen { get; }
    
    int XPReward { get; }
    
    List<Currency> CurrencyRewards { get; }
}
