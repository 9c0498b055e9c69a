/// <summary>
/// How a stat bonus applies: added, or as a multiplier of the base value.
/// </summary>
public enum StatBonusType {
	Addition,
	MultiplyBase
}
