/// <summary>
/// Two-level setting with the values LooseLips and TightLips, in that order.
/// </summary>
public enum SnitchLevel {

	LooseLips,
	TightLips
}
