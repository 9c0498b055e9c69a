/*
 * One segment of a growth table: the level where the segment begins and the asset whose amount is
 * added for each level from then on.
 */
using System;
using DALRARA.SwitchBlade.Util;
using UnityEngine;

[Serializable]
public class CombatStatGrowthDetail
{
  [SerializeField]private int levelStart; 
  public int LevelStart => levelStart;
  [SerializeField][ScriptableObject("Assets/Resources/ScriptableObjects/Stats/BaseValues")]private CombatBaseStatScriptable combatStatScriptable; 
  public CombatBaseStatScriptable CombatStatScriptable => combatStatScriptable;


}
