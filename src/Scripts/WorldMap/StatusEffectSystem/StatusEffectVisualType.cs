/// <summary>
/// Visual kinds of status effect: daze, attack and defense buffs, enrage, dodge and poison.
/// </summary>
public enum StatusEffectVisualType {

	Daze,
	Attack_Buff,
	Defense_Buff,
	Enrage,
	Dodge,
	Poison
}
