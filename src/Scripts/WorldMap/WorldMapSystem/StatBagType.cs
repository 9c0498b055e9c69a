/// <summary>
/// Scope of a stat bag: the current or opposing fighter, the current or opposing team, or the
/// entire encounter.
/// </summary>
public enum StatBagType {
	CurrentFighter,
	CurrentTeam,
	EntireEncounter,
	OpposingFighter,
	OpposingTeam
}
