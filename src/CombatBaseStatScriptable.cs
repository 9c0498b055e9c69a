/*
 * Asset holding one float amount, used both as a base stat and as a per-level growth increment.
 */
using UnityEngine;

public class CombatBaseStatScriptable : ScriptableObject
{
  public float BaseAmount;
}
