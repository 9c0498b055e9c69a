/*
 * A Lens carrying one stat bonus. Its type chooses between a base multiplier and a flat addition,
 * and its reason lets CharacterStat include or exclude it when totalling.
 */
using DALRARA.SwitchBlade.Util.Lenses;

public class StatBonus : Lens
{
  public StatBonusType StatBonusType;
  public CharacterStatChangeReason StatChangeReason;
  public float bonusAmount;

  public StatBonus(StatBonusType statBonusType, CharacterStatChangeReason statChangeReason, float bonusAmount)
  {
    StatBonusType = statBonusType;
    StatChangeReason = statChangeReason;
    this.bonusAmount = bonusAmount;
  }
}
