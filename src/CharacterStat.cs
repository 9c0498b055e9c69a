/*
 * Builds a character's combat stats and works out their current values. The nested Factory
 * computes six stats from a character base, star tier and level. Health and the four colour stats
 * each get a growth-table value plus a tier bonus scaled by the tier multiplier and floored. Max
 * attack gets only its growth value. Each CharacterStat keeps its base value and a list of
 * StatBonus lenses. A value is floor(base × (1 + summed multipliers) + summed flat bonuses),
 * filtered by change reason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using Zenject;

public class CharacterStats
{
  /// <summary>
  /// Holds one entry per stat type; Factory adds exactly six, and GetStat's indexer throws
  /// KeyNotFoundException for any type not added.
  /// </summary>
  private Dictionary<CharacterStatType, CharacterStat> characterStatDictionary =
    new Dictionary<CharacterStatType, CharacterStat>();

  /// <summary>
  /// Returns the backing dictionary itself, so callers that add or remove entries change this
  /// object's stats.
  /// </summary>
  public IDictionary<CharacterStatType, CharacterStat> CharacterStatDictionary => characterStatDictionary;

  public CharacterStat GetStat(CharacterStatType statType)
  {
    return CharacterStatDictionary[statType];
  }

  public class Factory : IFactory<ICharacterBase, int, int, CharacterStats>
  {
    [SwitchBladeInject] private GameConstantsScriptable gameConstants;
    [SwitchBladeInject] private IInstantiator instantiator;

    public CharacterStats Create(ICharacterBase characterBase, int tier, int level)
    {
      // Created through the container's instantiator so that any injected members of
      // CharacterStats are filled before the stats are added.
      CharacterStats characterStats = instantiator.Instantiate<CharacterStats>();
      //health
      int healthbaseStat = characterBase.HealthStatGrowth.StatValueAtLevel(characterBase.CombatBaseStatGroup.HealthBaseStat, level);
      // The tier bonus is scaled and then floored. For example, a level bonus of 5 with a tier
      // multiplier of 0.5 gives floor(2.5) = 2, added to the growth value.
      int healthModifierStat = Mathf.FloorToInt((float)characterBase.CombatTierBonuses.GetStatBonusAtLevel(level, CombatStat.Health) * gameConstants.CharacterTierBonuses.TierMultiplierForTier(tier));
      // Dictionary.Add throws on a duplicate key, so each stat type must be added only once per
      // Create call.
      characterStats.characterStatDictionary.Add(CharacterStatType.HealthStat, new CharacterStat(healthbaseStat + healthModifierStat));
      //blue
      int blueBaseStat = characterBase.BlueDamageStatGrowth.StatValueAtLevel(characterBase.CombatBaseStatGroup.BlueDamageBaseStat, level);
      int blueModifierStat = Mathf.FloorToInt((float)characterBase.CombatTierBonuses.GetStatBonusAtLevel(level, CombatStat.Blue) * gameConstants.CharacterTierBonuses.TierMultiplierForTier(tier));
      characterStats.characterStatDictionary.Add(CharacterStatType.BlueStat, new CharacterStat(blueBaseStat + blueModifierStat));
      //purple
      int purpleBaseStat = characterBase.PurpleDamageStatGrowth.StatValueAtLevel(characterBase.CombatBaseStatGroup.PurpleDamageBaseStat, level);
      int purpleModifierStat = Mathf.FloorToInt((float)characterBase.CombatTierBonuses.GetStatBonusAtLevel(level, CombatStat.Purple) * gameConstants.CharacterTierBonuses.TierMultiplierForTier(tier));
      characterStats.characterStatDictionary.Add(CharacterStatType.PurpleStat, new CharacterStat(purpleBaseStat + purpleModifierStat));
      //red
      int redBaseStat = characterBase.RedDamageStatGrowth.StatValueAtLevel(characterBase.CombatBaseStatGroup.RedDamageBaseStat, level);
      int redModifierStat = Mathf.FloorToInt((float)characterBase.CombatTierBonuses.GetStatBonusAtLevel(level, CombatStat.Red) * gameConstants.CharacterTierBonuses.TierMultiplierForTier(tier));
      characterStats.characterStatDictionary.Add(CharacterStatType.RedStat, new CharacterStat(redBaseStat + redModifierStat));
      //green
      int greenBaseStat = characterBase.GreenDamageStatGrowth.StatValueAtLevel(characterBase.CombatBaseStatGroup.GreenDamageBaseStat, level);
      int greenModifierStat = Mathf.FloorToInt((float)characterBase.CombatTierBonuses.GetStatBonusAtLevel(level, CombatStat.Green) * gameConstants.CharacterTierBonuses.TierMultiplierForTier(tier));
      characterStats.characterStatDictionary.Add(CharacterStatType.GreenStat, new CharacterStat(greenBaseStat + greenModifierStat));
      //maxAttack
      int maxAttackBaseStat = characterBase.MaxAttackStatGrowth.StatValueAtLevel(characterBase.CombatBaseStatGroup.MaxAttackBaseStat, level);
      // Max attack takes no tier bonus; only its growth-table value is stored.
      characterStats.characterStatDictionary.Add(CharacterStatType.MaxAttackStat, new CharacterStat(maxAttackBaseStat));

      return characterStats;
    }
  }
}

public class CharacterStat
{
  /// <summary>
  /// Fixed at construction; bonuses never change it and are applied on top whenever a value is
  /// read.
  /// </summary>
  private int BaseStatValue;
  /// <summary>
  /// Holds only the bonuses whose lenses have not yet removed themselves; both value methods read
  /// this list on every call.
  /// </summary>
  private List<StatBonus> BonusStat = new List<StatBonus>();

  public CharacterStat(int baseStatValue)
  {
    BaseStatValue = baseStatValue;
  }

  /// <summary>
  /// Creates a bonus, adds it to the list and registers an Always callback that removes it again.
  /// The bonus therefore counts until the lens runs its Always callbacks. The caller keeps the
  /// returned lens to manage that lifetime.
  /// </summary>
  public StatBonus GenerateStatBonusLens(StatBonusType statBonusType,
    CharacterStatChangeReason statChangeReason, float bonusAmount)
  {
    StatBonus statBonusLens = new StatBonus(statBonusType, statChangeReason, bonusAmount);
    BonusStat.Add(statBonusLens);
    statBonusLens.Always(() => { BonusStat.Remove(statBonusLens); });
    return statBonusLens;
  }

  /// <summary>
  /// Passes no reasons to the exclude variant, so every current bonus counts.
  /// </summary>
  public int TotalStatValue => GetStatValueExcludeReasons();

  /// <summary>
  /// Counts only bonuses whose reason is listed; with no reasons passed, the result is just the
  /// base value.
  /// </summary>
  public int GetStatValueIncludeReasons(params CharacterStatChangeReason[] IncludeStatChangeReasons)
  {
    var multiplierStats = BonusStat.Where(x => x.StatBonusType == StatBonusType.MultiplyBase
    && IncludeStatChangeReasons.Contains(x.StatChangeReason)
    );
    // Multipliers add together rather than compound. Two +0.5 bonuses give ×2, not ×2.25.
    var totalMultiplierBonuses = 1 + multiplierStats.Sum(x => x.bonusAmount);
    var flatStats = BonusStat.Where(x => x.StatBonusType == StatBonusType.Addition
      && IncludeStatChangeReasons.Contains(x.StatChangeReason)
    );
    var flatIncrease = flatStats.Sum(x => x.bonusAmount);
    // Flat bonuses are added after the multiplier. For example, base 100, multipliers 0.2 and 0.1,
    // and flat 5 give floor(100 × 1.3 + 5) = 135.
    return Mathf.FloorToInt(BaseStatValue * totalMultiplierBonuses + flatIncrease);
  }

  /// <summary>
  /// Skips bonuses whose reason appears in the passed array and counts all others, using the same
  /// formula as the include variant.
  /// </summary>
  public int GetStatValueExcludeReasons(params CharacterStatChangeReason[] IncludeStatChangeReasons)
  {
    var multiplierStats = BonusStat.Where(x => x.StatBonusType == StatBonusType.MultiplyBase
    && !IncludeStatChangeReasons.Contains(x.StatChangeReason)
    );
    var totalMultiplierBonuses = 1 + multiplierStats.Sum(x => x.bonusAmount);
    var flatStats = BonusStat.Where(x => x.StatBonusType == StatBonusType.Addition
      && !IncludeStatChangeReasons.Contains(x.StatChangeReason)
    );
    var flatIncrease = flatStats.Sum(x => x.bonusAmount);
    return Mathf.FloorToInt(BaseStatValue * totalMultiplierBonuses + flatIncrease);
  }
}
