/// <summary>
/// Weapon categories, including disabled and an any value.
/// </summary>
public enum WeaponType
{
	ability,
	weapon,
	passive,
	ultimate,
	permanent,
	disabled,
	any
}
