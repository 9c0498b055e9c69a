/*
 * Turns a CharacterEquipment's weapon recipes into combat weapon instances. The factory converts
 * each recipe in order and stores the results in the new equipment's list.
 */
using System.Collections.Generic;

public class CombatEquipment
{
  private List<CombatEquipmentInstance> equippedWeapons = new List<CombatEquipmentInstance>();
  /// <summary>
  /// Exposes the backing list, not a copy, so changes made through it alter this equipment.
  /// </summary>
  public IList<CombatEquipmentInstance> EquippedWeapons => equippedWeapons;

  public class Factory
  {
    private CombatEquipmentInstance.CombatWeaponInstanceFactory combatEquipmentFactory;
    private Zenject.IInstantiator instantiator;

    public Factory(CombatEquipmentInstance.CombatWeaponInstanceFactory combatEquipmentFactory, Zenject.IInstantiator instantiator)
    {
      this.combatEquipmentFactory = combatEquipmentFactory;
      this.instantiator = instantiator;
    }

    public CombatEquipment Create(CharacterEquipment characterEquipment)
    {
      // Created through the instantiator so injection applies. The nested factory can fill the
      // private list directly.
      CombatEquipment combatEquipment = instantiator.Instantiate<CombatEquipment>();
      foreach (WeaponInstanceRecipe weapon in characterEquipment.EquippedWeapons)
      {
        CombatEquipmentInstance combatWeapon =
          combatEquipmentFactory.Create(weapon);
        combatEquipment.equippedWeapons.Add(combatWeapon);
      }

      return combatEquipment;
    }
  }
}
