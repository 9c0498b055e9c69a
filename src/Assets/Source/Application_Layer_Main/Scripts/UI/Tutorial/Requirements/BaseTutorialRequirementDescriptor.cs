using UnityEngine;

public class BaseTutorialRequirementDescriptor : ScriptableObject, ITutorialRequirementDescriptor
{
	public bool SufficientForPhaseCompletion;

	public bool IsSufficientForPhaseCompletion { get { return SufficientForPhaseCompletion; } }
}
