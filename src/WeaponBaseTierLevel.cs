/*
 * Serializable record of a weapon base with star tier and level, both defaulting to 1. It is
 * read-only through IWeaponBaseTierLevel, while its public fields stay writable.
 */
using System;

[Serializable]
public class WeaponBaseTierLevel : IWeaponBaseTierLevel
{
  public WeaponBaseTierLevel()
  {
  }

  public WeaponBaseTierLevel(WeaponBaseScriptable weaponBase, int starTier, int level)
  {
    WeaponBase = weaponBase;
    StarTier = starTier;
    Level = level;
  }
  
  public WeaponBaseScriptable WeaponBase;
  public int StarTier = 1;
  public int Level = 1;

  WeaponBaseScriptable IWeaponBaseTierLevel.WeaponBase => WeaponBase;
  int IWeaponBaseTierLevel.StarTier => StarTier;
  int IWeaponBaseTierLevel.Level => Level;

}
