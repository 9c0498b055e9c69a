/*
 * Asset referencing a weapon prefab. It hands out the CombatWeaponArt component on the prefab
 * asset itself, not on an instance, or logs and returns null when the prefab lacks one.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Match/WeaponArtScriptable")]
public class CombatWeaponScriptable : ScriptableObject
{
  [SerializeField]private GameObject combatWeaponPrefab;

  public CombatWeaponArt GetCombatWeaponInformation()
  {
    CombatWeaponArt combatWeaponArt = combatWeaponPrefab.GetComponent<CombatWeaponArt>();
    if (combatWeaponArt != null)
    {
      return combatWeaponArt;
    }

    Snitch.Log(name+" does not have a valid Combat Weapon. It requires the Combat Weapon component");
    return null;
    
  }
}
