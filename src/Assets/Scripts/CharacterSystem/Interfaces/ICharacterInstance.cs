/*
 * Saved state for one character instance: IDs, level, XP, star tier, equipped weapon IDs and one
 * string-to-int progress map per weapon slot. It also has methods to clear the new flag, equip or
 * unequip weapons and update a slot's level and star tier.
 */
using System.Collections.Generic;

public interface ICharacterInstanceData
{
    string InstanceID { get; }
    string BaseID { get; }
    int Level { get; }
    int XP { get; }
    int StarTier { get; }
    List<string> EquippedWeapons { get; }
    List<Dictionary<string, int>> PermanentWeaponProgress { get; }
    bool IsNew { get; }
    
    void FlagAsOld();
    void EquipWeapons(List<string> weapons);
    void UpdatePermanentWeapon(int slotNumber, int level, int starTier);
    void UnequipWeapons();    
}
