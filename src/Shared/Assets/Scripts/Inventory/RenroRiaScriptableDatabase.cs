using System.Collections.Generic;
using UnityEngine;

public class RenroRiaScriptableDatabase
{
	private readonly Dictionary<string, CharacterBaseScriptable> characters = new Dictionary<string, CharacterBaseScriptable>();
	private readonly Dictionary<string, WeaponBaseScriptable> weapons = new Dictionary<string, WeaponBaseScriptable>();
	private readonly Dictionary<string, CrystalBaseScriptable> crystals = new Dictionary<string, CrystalBaseScriptable>();

	public RenroRiaScriptableDatabase()
	{
		foreach (var character in Resources.LoadAll<CharacterBaseScriptable>("ScriptableObjects/Inventory/Characters"))
		{
			characters[character.BaseID] = character;
		}
		foreach (var weapon in Resources.LoadAll<WeaponBaseScriptable>("ScriptableObjects/Inventory/Weapons"))
		{
			weapons[weapon.BaseID] = weapon;
		}
		foreach (var crystal in Resources.LoadAll<CrystalBaseScriptable>("ScriptableObjects/Inventory/Crystals"))
		{
			crystals[crystal.BaseID] = crystal;
		}
	}

	public IDictionary<string, CharacterBaseScriptable> AllCharacterBaseList => characters;
	public IDictionary<string, WeaponBaseScriptable> AllWeaponBaseList => weapons;
	public IDictionary<string, CrystalBaseScriptable> AllCrystalBaseList => crystals;

	public CharacterBaseScriptable GetCharacterBase(string baseID)
	{
		CharacterBaseScriptable result;
		return baseID != null && characters.TryGetValue(baseID, out result) ? result : null;
	}

	public WeaponBaseScriptable GetWeaponBase(string baseID)
	{
		WeaponBaseScriptable result;
		return baseID != null && weapons.TryGetValue(baseID, out result) ? result : null;
	}

	public CrystalBaseScriptable GetCrystalBase(string baseID)
	{
		CrystalBaseScriptable result;
		return baseID != null && crystals.TryGetValue(baseID, out result) ? result : null;
	}
}
