/*
 * Presents one inventory weapon as a selectable element. It reads names, assets, damage and weapon
 * types and progress straight from the wrapped instance and its weapon base. LevelUp swaps in the
 * updated instance the inventory returns and refreshes the observable level cost.
 * ValidateSubCategory decides which weapon slots accept the weapon. Nothing is subscribed here, so
 * Cleanup has nothing to release.
 */
using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;

public class SelectableWeaponWrapper : ISelectableElement, ISwitchBladeWrapper
{
    public event Action onChange = delegate { };

    SequencePanelService _sequencePanelService;
    Inventory _inventory;
    Inventory _inventoryUI;

    IInventoryWeaponInstance _weapon;

    /// <summary>
    /// Holds the current level times 100, such as 300 at level 3. It is set in the constructor and
    /// again after each successful LevelUp.
    /// </summary>
    ObservableStruct<int> levelCost;

    List<SelectableCharacterWrapper> allCharacters;

    public SelectableWeaponWrapper(IInventoryWeaponInstance weapon, SequencePanelService sequencePanelService, Inventory inventory)
    {
        _weapon = weapon;
        _sequencePanelService = sequencePanelService;
        _inventory = inventory;
        levelCost = new ObservableStruct<int>(weapon.Progress.Level.Current * 100);
    }

    public string Avatar { get { return _weapon.Representation.WeaponBase.AvatarResourcePath; } }
    public string ComplexAsset { get { return _weapon.Representation.WeaponBase.ComplexAssetPath; } }
    public string EquipLocalizedID { get { return "panel_selection_weapon_equip"; } }
    public string UnequipLocalizedID { get { return "panel_selection_weapon_unequip"; } }
    public string InfoLocalizedID { get { return "panel_selection_character_info"; } }
    /// <summary>
    /// Asks the inventory on every read rather than caching the answer.
    /// </summary>
    public bool InUse { get { bool inUse = _inventory.IsWeaponEquipped(_weapon.ItemInformation.InstanceID); return inUse; } }
    public bool IsSwappable { get { return true; } }
    public bool IsNew { get { return _weapon.ItemInformation.IsNew.Current; } }
    public string SelectionButtonNormal { get { return "Sprites/selectionPanelMainSpriteEquipment"; } }
    public string SelectionButtonPressed { get { return "Sprites/selectionPanelMainSpriteEquipmentPressed"; } }
    public string SelectionButtonSelected { get { return "Sprites/selectionPanelMainSpriteEquipmentSelected"; } }
    public void FlagAsOld() { _inventory.FlagWeaponAsOld(_weapon.ItemInformation.InstanceID); }

    public string InstanceID { get { return _weapon.ItemInformation.InstanceID; } }
    public string BaseID { get { return _weapon.Representation.WeaponBase.BaseID; } }
    public string LocalizationID { get { return _weapon.Representation.WeaponBase.LocalizedID; } }
    public string LocalizedName { get { return _weapon.Representation.LocalizedName; } }
    public int Level { get { return _weapon.Progress.Level.Current; } }
    public ObservableStruct<int> LevelCost { get { return levelCost; } }
    public WeaponType WeaponType { get { return _weapon.Representation.WeaponBase.WeaponType; } }
    public DamageType DamageType { get { return _weapon.Representation.WeaponBase.DamageType; } }
    public Equipment Equipment { get { return _weapon.Representation.WeaponBase.Equipment; } }

    /// <summary>
    /// Asks the inventory for the same weapon one level and one star tier higher. A null reply
    /// returns false and leaves this wrapper untouched.
    /// </summary>
    public bool LevelUp(EconTransaction econTransaction)
    {        
        IInventoryWeaponInstance updatedWeapon = _inventory.UpdateWeapon(econTransaction, _weapon.ItemInformation.InstanceID, _weapon.Progress.Level.Current + 1, _weapon.Progress.StarTier.Current + 1);
        if (updatedWeapon == null)
        {
            return false;
        }
        _weapon = updatedWeapon;
        // onChange fires before levelCost is recomputed, so its handlers see the new instance but
        // still the old cost.
        onChange();
        if (_weapon != null)
        {
            levelCost.UpdateValue(_weapon.Progress.Level.Current * 100);
        }

        return true;
    }

    public UnityEngine.Vector2 SpineOffsetUI { get { return UnityEngine.Vector2.zero; } }
    public float SpineZoomUI { get { return 0f; } }
    public bool IsRemovable { get { return true; } }

    public int StarRating { get { return _weapon.Progress.StarTier.Current; } }

    public void Cleanup()
    {
        
    }

    public FocusButtonOverride GetMainFocusButtonOverride()
    {
        return null;
    }

    public bool ValidateSubCategory(IUISlot slot)
    {
        // The slot is cast without a check, so it must be a UIWeaponSlot. The slot accepts the
        // weapon when its damage type matches or is Neutral and its weapon type matches or is any.
        // A Neutral slot of type any therefore accepts every weapon.
        UIWeaponSlot weaponSlot = (UIWeaponSlot)slot;
        IWeaponBase weaponBase = _weapon.Representation.WeaponBase;

        return (weaponSlot.DamageType == weaponBase.DamageType || weaponSlot.DamageType == global::DamageType.Neutral) && (weaponSlot.WeaponType == weaponBase.WeaponType || weaponSlot.WeaponType == global::WeaponType.any);
    }

    public bool TryResolve<T>(out T result, bool optional = true, object identifier = null)
    {
        // An int request yields the level, SelectableStarTier yields the star tier and DamageType
        // yields the damage type. Any other type returns false with default.
        if (typeof(T) == typeof(int)) { result = (T)(object)_weapon.Progress.Level.Current; return true; }
        if (typeof(T) == typeof(SelectableStarTier)) { result = (T)(object)new SelectableStarTier(_weapon.Progress.StarTier.Current); return true; }
        if (typeof(T) == typeof(DamageType)) { result = (T)(object)_weapon.Representation.WeaponBase.DamageType; return true; }

        result = default(T);
        return false;
    }

    /// <summary>
    /// Equality is by InstanceID alone, so an element of another kind with the same ID compares
    /// equal.
    /// </summary>
    public bool Equals(ISelectableElement other)
    {
        if (other == null) return false;
        if (InstanceID == other.InstanceID) return true;
        return false;
    }
}
