/// <summary>
/// Exposes a weapon's localized display name together with its underlying weapon base definition.
/// </summary>
public interface IWeaponRepresentation {

	string LocalizedName { get; }

	IWeaponBase WeaponBase { get; }
}
