/*
 * Asset grouping six base-stat assets, one per combat stat. CharacterStats.Factory passes each to
 * the matching growth table as that stat's starting amount.
 */
using DALRARA.SwitchBlade.Util;
using UnityEngine;

public class CombatBaseStatGroupScriptable : ScriptableObject
{
  [ScriptableObject("Assets")] public CombatBaseStatScriptable HealthBaseStat;
  [ScriptableObject("Assets")] public CombatBaseStatScriptable RedDamageBaseStat;
  [ScriptableObject("Assets")] public CombatBaseStatScriptable BlueDamageBaseStat;
  [ScriptableObject("Assets")] public CombatBaseStatScriptable GreenDamageBaseStat;
  [ScriptableObject("Assets")] public CombatBaseStatScriptable PurpleDamageBaseStat;
  [ScriptableObject("Assets")] public CombatBaseStatScriptable MaxAttackBaseStat;
}
