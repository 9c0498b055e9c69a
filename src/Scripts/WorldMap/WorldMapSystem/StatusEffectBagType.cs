/// <summary>
/// Scope of a status effect bag: the current or opposing fighter, the current or opposing team, or
/// the entire encounter.
/// </summary>
public enum StatusEffectBagType {
	CurrentFighter,
	CurrentTeam,
	EntireEncounter,
	OpposingFighter,
	OpposingTeam
}
