/*
 * Adapts one inventory character to the selection UI's element interface. Most properties read
 * straight from the character's representation and progress, while the weapon slot list, the
 * observable level cost and the change event live here. The constructor builds UI slots for the
 * equipped weapons, links them in a ring for navigation, and subscribes to level, star tier and
 * weapon changes, each of which raises onChange. LevelUp asks the inventory for the next level
 * and, on success, swaps in the returned character and refreshes the cost. Cleanup unsubscribes
 * the handlers from the current character.
 */
using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;

public class SelectableCharacterWrapper : ISelectableElement, ISwitchBladeWrapper, IEquatable<ISelectableElement>
{
	SequencePanelService _sequencePanelService;
	Inventory _inventory;
	IInventoryCharacterInstance _character;
	UIWeaponSlotFactory _uiWeaponSlotFactory;
	CharacterStats.Factory _characterStatsFactory;
	List<IUISlot> _equippedWeapons;
	/// <summary>
	/// Cost of the next level, taken from GetLevelUpgradeCost with the current level; LevelUp
	/// refreshes it.
	/// </summary>
	ObservableStruct<int> levelCost;
	GameConstantsScriptable _gameConstants;

	public event Action onChange = delegate { };

	public SelectableCharacterWrapper(IInventoryCharacterInstance character, SequencePanelService sequencePanelService, Inventory inventory, UIWeaponSlotFactory uiWeaponSlotFactory, CharacterStats.Factory characterStatsFactory, GameConstantsScriptable gameConstants)
	{
		_sequencePanelService = sequencePanelService;
		_character = character;
		_inventory = inventory;
		_uiWeaponSlotFactory = uiWeaponSlotFactory;
		_characterStatsFactory = characterStatsFactory;
		_gameConstants = gameConstants;
		levelCost = new ObservableStruct<int>(gameConstants.GetLevelUpgradeCost(character.Progress.Level.Current));

		_equippedWeapons = new List<IUISlot>();
		// Declaring the loop variable as WeaponSlot casts each equipped item to that type.
		foreach(WeaponSlot weap in character.EquippedWeapons)
		{
			_equippedWeapons.Add(_uiWeaponSlotFactory.Create(weap));
		}

		//Configures each weapon to point to their next and previous sibling to help with navigation
		for(var i = 0; i < _equippedWeapons.Count; i++)
		{
			var next = i + 1;
			var last = i - 1;

			// With 3 weapons, i=2 wraps next to 0 and i=0 wraps last to 2. A single weapon is its
			// own neighbour both ways, and an empty list skips the loop.
			while (next >= _equippedWeapons.Count)
				next -= _equippedWeapons.Count;

			while (last < 0)
				last += _equippedWeapons.Count;

			_equippedWeapons[i].ConfigureSiblings(_equippedWeapons[last], _equippedWeapons[next]);
		}

		_character.Progress.Level.OnValueChanged += OnLevelChange;
		_character.Progress.StarTier.OnValueChanged += OnStarTierChange;
		_character.CharacterWeaponChanged += OnWeaponChange;
	}

	public string LocalizationID { get { return _character.Representation.CharacterBase.LocalizedID; } }
	public string Avatar { get { return _character.Representation.CharacterBase.AvatarResourcePath; } }
	public string ComplexAsset { get { return _character.Representation.CharacterBase.SpineResourcePath; } }
	public string EquipLocalizedID { get { return "panel_selection_character_equip"; } }
	public string UnequipLocalizedID { get { return "panel_selection_character_unequip"; } }
	public string InfoLocalizedID { get { return "panel_selection_character_info"; } }
	/// <summary>
	/// Asks the inventory by InstanceID each time; it is not cached.
	/// </summary>
	public bool InUse { get { return _inventory.IsCharacterEquipped(_character.ItemInformation.InstanceID); } }
	public bool IsAvailable { get { return true; } } //Characters are always available to change to
	public bool IsSwappable { get { return true; } } //Characters are always available to change to
	public bool IsNew { get { return _character.ItemInformation.IsNew.Current; } }
	public void FlagAsOld() { _inventory.FlagCharacterAsOld(_character.ItemInformation.InstanceID); }
	public int Level { get { return _character.Progress.Level.Current; } }
	/// <summary>
	/// Builds a new stats object from the base, star tier and level on every read. The order is
	/// health, red, blue, green, purple.
	/// </summary>
	public List<int> Stats { get {
			var stats = _characterStatsFactory.Create(_character.Representation.CharacterBase, _character.Progress.StarTier.Current, _character.Progress.Level.Current);
			return new List<int>
			{
				stats.GetStat(CharacterStatType.HealthStat).TotalStatValue,
				stats.GetStat(CharacterStatType.RedStat).TotalStatValue,
				stats.GetStat(CharacterStatType.BlueStat).TotalStatValue,
				stats.GetStat(CharacterStatType.GreenStat).TotalStatValue,
				stats.GetStat(CharacterStatType.PurpleStat).TotalStatValue
			};
		}}
	public int StarRating { get { return _character.Progress.StarTier.Current; } }
	public float SpineZoomUI { get { return _character.Representation.CharacterBase.SpineZoomUI; } }
	public float SpineZoomFullUI { get { return _character.Representation.CharacterBase.SpineZoomFullUI; } }
	public bool IsRemovable { get { return true; } }
	public Vector2 SpineOffsetUI { get { return _character.Representation.CharacterBase.SpineOffsetUI; } }
	public Vector2 SpineOffsetFullUI { get { return _character.Representation.CharacterBase.SpineOffsetFullUI; } }
	public IInventoryCharacterInstance CharacterInstance { get { return _character; } }

	//Call this when this wrapper should no longer be used.
	public void Cleanup()
	{
		_character.Progress.Level.OnValueChanged -= OnLevelChange;
		_character.Progress.StarTier.OnValueChanged -= OnStarTierChange;
		_character.CharacterWeaponChanged -= OnWeaponChange;
	}

	/// <summary>
	/// Changes only this wrapper's list; the character is not touched here.
	/// </summary>
	public void EquipWeapon(IUISlot weapon)
	{
		_equippedWeapons.Add(weapon);
	}

	public void UnequipWeapon(IUISlot weapon)
	{
		_equippedWeapons.Remove(weapon);
	}

	/// <summary>
	/// Returns the live list itself, so callers' changes alter the wrapper's loadout.
	/// </summary>
	public IList<IUISlot> GetWeaponLoadOut() { return _equippedWeapons; }

	public ObservableStruct<int> LevelCost { get { return levelCost; } }
	public string InstanceID { get { return _character.ItemInformation.InstanceID; } }
	public string SelectionButtonNormal { get { return "Sprites/selectionPanelMainSpriteCharacter"; } }
	public string SelectionButtonPressed { get { return "Sprites/selectionPanelMainSpriteCharacterPressed"; } }
	public string SelectionButtonSelected { get { return "Sprites/selectionPanelMainSpriteCharacterSelected"; } }

	/// <summary>
	/// Accepts every slot.
	/// </summary>
	public bool ValidateSubCategory(IUISlot slot) { return true; }
	
	//Returns true if a level up was successful
	public bool LevelUp(EconTransaction econTransaction)
	{
		// Requests exactly one level above the current one. A null result leaves both the
		// character and the cost unchanged.
		IInventoryCharacterInstance updatedCharacter = _inventory.LevelCharacter(econTransaction, _character.ItemInformation.InstanceID, _character.Progress.Level.Current + 1);
		if (updatedCharacter == null)
		{
			return false;
		}
		// The inventory's returned instance replaces the held one, so later reads come from it.
		_character = updatedCharacter;
		levelCost.UpdateValue(_gameConstants.GetLevelUpgradeCost(_character.Progress.Level.Current));
		return true;
	}

	//Implementing ISwitchBladeWrapper.
	public bool TryResolve<T>(out T result, bool optional = true, object identifier = null)
	{
		// An int request resolves to the level and SelectableStarTier to a new tier value. Any
		// other type yields default and false, and optional and identifier are not used.
		if (typeof(T) == typeof(int))
		{
			// The detour through object lets the int be converted to the generic T.
			result = (T)(object)_character.Progress.Level.Current;
			return true;
		}
		else if (typeof(T) == typeof(SelectableStarTier))
		{
			result = (T)(object)new SelectableStarTier(_character.Progress.StarTier.Current);
			return true;
		}
		result = default(T);
		return false;
	}

	public FocusButtonOverride GetMainFocusButtonOverride() { return null; }
	/// <summary>
	/// Equality is by InstanceID alone, so two wrappers over the same character compare equal; null
	/// is never equal.
	/// </summary>
	public bool Equals(ISelectableElement other)
	{
		if (other == null) return false;
		if (this.InstanceID == other.InstanceID) return true;
		return false;
	}

	#region Callbacks
	/// <summary>
	/// Each callback raises onChange before logging.
	/// </summary>
	public void OnLevelChange()
	{
		onChange();
		Snitch.Log("SelectableCharacterWrapper: OnLevelChange");
	}
	public void OnStarTierChange()
	{
		onChange();
		Snitch.Log("SelectableCharacterWrapper: OnStarTierChange");
	}
	public void OnWeaponChange()
	{
		onChange();
		Snitch.Log("SelectableCharacterWrapper: OnWeaponChange");
	}
	#endregion
}
