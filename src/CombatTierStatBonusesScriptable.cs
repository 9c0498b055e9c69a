/*
 * Totals the integer bonus one stat gains up to a level. Each level step adds the bonus of the
 * scheduled entry in effect when it targets that stat. It also adds every every-level bonus that
 * targets the stat.
 */
using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using UnityEngine;

public class CombatTierStatBonusesScriptable : ScriptableObject
{
  [SerializeField] private List<CombatTierStatBonusAndLevel> CombatTierStatBonusDetails =
    new List<CombatTierStatBonusAndLevel>();

  [SerializeField] private List<CombatTierStatBonusDetailScriptable> EveryLevelBonuses =
    new List<CombatTierStatBonusDetailScriptable>();

  public int GetStatBonusAtLevel(int level, CombatStat stat)
  {
    int returnInt = 0;
    // Sorts the serialized schedule in place on each call. At least one entry is required, because
    // index 0 is read before the loop.
    CombatTierStatBonusDetails.Sort((detail1, detail2) => detail1.LevelStart.CompareTo(detail2.LevelStart));
    int levelStatCounter = 0;
    CombatTierStatBonusDetailScriptable statBonus = CombatTierStatBonusDetails[levelStatCounter].StatBonusScriptable;

    // Runs level − 1 steps, so level 1 yields 0. Example: schedule {start 1, Health +1} and {start
    // 3, Red +2}, every-level {Health +1}, level 4, Health: steps 1 and 2 give 2 each, step 3
    // gives 1, total 5.
    for (int i = 1; i < level; i++)
    {
      if (CombatTierStatBonusDetails.Count > levelStatCounter + 1)
      {
        // Switches when the next entry's start is at most the current step. Only one entry
        // advances per step, so entries sharing a start take effect one level apart.
        if (CombatTierStatBonusDetails[levelStatCounter + 1].LevelStart < i + 1)
        {
          levelStatCounter++;
          statBonus = CombatTierStatBonusDetails[levelStatCounter].StatBonusScriptable;
        }
      }

      if (statBonus.CombatStat == stat)
      {
        returnInt += statBonus.BonusAmount;
      }

      foreach (var betweeners in EveryLevelBonuses)
      {
        if (betweeners.CombatStat == stat)
        {
          returnInt += betweeners.BonusAmount;
        }
      }
    }


    return returnInt;
  }
}

[Serializable]
public class CombatTierStatBonusAndLevel
{
  [ScriptableObject("Assets")][SerializeField] private CombatTierStatBonusDetailScriptable statBonusScriptable;
  /// <summary>
  /// Defaults to 1, so a new entry applies from the first step.
  /// </summary>
  [SerializeField] private int startLevel = 1;

  public int LevelStart => startLevel;
  public CombatTierStatBonusDetailScriptable StatBonusScriptable => statBonusScriptable;
}
