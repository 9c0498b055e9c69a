/// <summary>
/// Describes a weapon slot's template together with its weapon type and damage type.
/// </summary>
public interface IWeaponSlotInformation {
	
	IWeaponTemplate WeaponTemplate { get; }

	WeaponType WeaponType { get; }

	DamageType DamageType { get; }
}
