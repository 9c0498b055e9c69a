/*
 * Asset exposing a single inspector-set growth amount through ICombatStatGrowth.
 */
using UnityEngine;

public class CombatStatSegmentGrowthScriptable : ScriptableObject, ICombatStatGrowth
{
  [SerializeField]private float growthAmount;
  public float GrowthAmount => growthAmount;
  
}
