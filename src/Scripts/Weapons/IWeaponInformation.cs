/// <summary>
/// Exposes the owner of a weapon.
/// </summary>
public interface IWeaponInformation {

	string Owner { get; }
}
