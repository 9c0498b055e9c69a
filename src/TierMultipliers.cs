/*
 * Maps star tiers 1 to 5 to inspector-set bonus multipliers. Tier 1 defaults to 0 and tiers 2 to 5
 * to 0.25, 0.5, 0.75 and 1.
 */
using System;
using UnityEngine;

[Serializable]
public class TierMultipliers
{
  [SerializeField] private float Tier1BonusMultiplier;
  [SerializeField] private float Tier2BonusMultiplier = 0.25f;
  [SerializeField] private float Tier3BonusMultiplier = 0.5f;
  [SerializeField] private float Tier4BonusMultiplier = 0.75f;
  [SerializeField] private float Tier5BonusMultiplier = 1;

  public float TierMultiplierForTier(int tier)
  {
    switch (tier)
    {
      case 1:
        return Tier1BonusMultiplier;
      case 2:
        return Tier2BonusMultiplier;
      case 3:
        return Tier3BonusMultiplier;
      case 4:
        return Tier4BonusMultiplier;
      case 5:
        return Tier5BonusMultiplier;
      // Any other tier, such as 0 or 6, logs and returns 0, which zeroes any bonus multiplied by
      // it.
      default:
        Snitch.Log("Tier Multiplier: Tier: "+tier+" does not exist");
        return 0;
    }
  }
}
