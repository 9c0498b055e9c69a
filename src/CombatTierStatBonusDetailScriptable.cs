/*
 * Asset pairing a combat stat with an integer bonus, default 1, that tier bonus tables add per
 * level.
 */
using UnityEngine;

public class CombatTierStatBonusDetailScriptable : ScriptableObject
{
  [SerializeField] private CombatStat combatStat;
  [SerializeField] private int bonusAmount = 1;
  
  public int BonusAmount => bonusAmount;
  public CombatStat CombatStat => combatStat;
}
