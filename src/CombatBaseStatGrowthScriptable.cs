/*
 * Works out a stat's value at a level from a base amount and a table of level-ranged growth
 * segments. From level 2 onward, each level adds the increment of the segment in effect. The total
 * is then multiplied by baseStatMultiplier and floored.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using UnityEngine;

public class CombatBaseStatGrowthScriptable : ScriptableObject, ICombatBaseStatGrowth
{
  [SerializeField]private float baseStatMultiplier = 1;
  public float BaseStatMultiplier => baseStatMultiplier;
  [SerializeField]private List<CombatStatGrowthDetail> statGrowthDetails = new List<CombatStatGrowthDetail>();

  public int StatValueAtLevel(CombatBaseStatScriptable combatBaseStat, int level)
  {
    // Sorts the serialized list in place on every call, so inspector order does not matter. At
    // least one entry is required, because index 0 is read unconditionally.
    statGrowthDetails.Sort((detail1, detail2) => detail1.LevelStart.CompareTo(detail2.LevelStart));

    int indexCounter = 0;
    CombatStatGrowthDetail statGrowthDetailForProcess = statGrowthDetails[indexCounter];
    CombatStatGrowthDetail statGrowthDetailForNext = statGrowthDetails.Count > 1 ? statGrowthDetails[indexCounter + 1] : null;
    float finalGrowth = combatBaseStat.BaseAmount;
    // Runs level − 1 times, so level 1 or below returns the base alone. The first segment applies
    // from step 1 whatever its LevelStart. Example: base 10, segments {start 1, +2} and {start 3,
    // +5}, level 4 gives 10+2+2+5 = 19 before the multiplier.
    for (int levelCounter = 1; levelCounter < level; levelCounter++)
    {
      // Advances at most one segment per level step. If two segments share a start level, the
      // second takes over one level later.
      if (statGrowthDetailForNext != null && statGrowthDetailForNext.LevelStart <= levelCounter)
      {
        indexCounter++;
        statGrowthDetailForProcess = statGrowthDetailForNext;
        if (indexCounter < statGrowthDetails.Count - 1)
        {
          statGrowthDetailForNext = statGrowthDetails[indexCounter + 1];
        }
        else
        {
          statGrowthDetailForNext = null;
        }
      }
      finalGrowth += statGrowthDetailForProcess.CombatStatScriptable.BaseAmount;
    }

    return Mathf.FloorToInt(finalGrowth * BaseStatMultiplier);
  }
}
