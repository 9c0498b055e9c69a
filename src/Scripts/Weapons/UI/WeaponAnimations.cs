/// <summary>
/// Weapon animation states: idle in, idle out, animating out and animating in.
/// </summary>
public enum WeaponAnimations {
	WeaponInIdle,
	WeaponOutIdle,
	WeaponAnimateOut,
	WeaponAnimateIn
}
