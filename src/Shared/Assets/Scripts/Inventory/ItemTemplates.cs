using System;
using UnityEngine;

[Serializable]
public class CharacterBaseTierLevel : ICharacterBaseTierLevel
{
	[SerializeField] private CharacterBaseScriptable characterBase;
	[SerializeField] private int starTier = 1;
	[SerializeField] private int level = 1;

	public CharacterBaseScriptable CharacterBase => characterBase;
	public int StarTier => starTier;
	public int Level => level;
}

[Serializable]
public class WeaponSlotInformation : IWeaponSlotInformation, IWeaponTemplate
{
	[SerializeField] private WeaponType weaponType;
	[SerializeField] private DamageType damageType;
	[SerializeField] private WeaponBaseScriptable startingWeapon;
	[SerializeField] private int starTier = 1;
	[SerializeField] private int level = 1;

	public IWeaponTemplate WeaponTemplate => this;
	public WeaponType WeaponType => weaponType;
	public DamageType DamageType => damageType;
	public IWeaponBase weaponBase => startingWeapon;
	public int StarTier => starTier;
	public int Level => level;
}

public class CharacterTemplate
{
	public ICharacterBase characterBase;
	public int level;
	public int starTier;

	public CharacterTemplate(ICharacterBase characterBase, int level, int starTier)
	{
		this.characterBase = characterBase;
		this.level = level;
		this.starTier = starTier;
	}
}

public class WeaponTemplate : IWeaponTemplate
{
	public WeaponTemplate(IWeaponBase weaponBase, int starTier, int level)
	{
		this.weaponBase = weaponBase;
		StarTier = starTier;
		Level = level;
	}

	public IWeaponBase weaponBase { get; private set; }
	public int StarTier { get; private set; }
	public int Level { get; private set; }
}

public class CrystalTemplate
{
	public ICrystalBase crystalBase;
	public bool isReadyToOpen;

	public CrystalTemplate(ICrystalBase crystalBase, bool isReadyToOpen)
	{
		this.crystalBase = crystalBase;
		this.isReadyToOpen = isReadyToOpen;
	}
}
