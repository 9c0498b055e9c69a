/// <summary>
/// Reports whether a tutorial requirement is sufficient for completing a phase.
/// </summary>
public interface ITutorialRequirementDescriptor {

	bool IsSufficientForPhaseCompletion { get; }
}
