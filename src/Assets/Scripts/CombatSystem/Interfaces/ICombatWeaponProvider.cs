/// <summary>
/// Supplies the CombatWeaponArt for a combat weapon.
/// </summary>
public interface ICombatWeaponProvider
{
    CombatWeaponArt CombatWeapon { get; }
}
