/// <summary>
/// Selects whether dispatch goes to the opposite phase or to the target phase itself.
/// </summary>
public enum PhaseDispatchMode {
	DispatchOppositeTargetPhase,
	DispatchOnTargetPhase
}
