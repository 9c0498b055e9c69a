using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;

public class TutorialPhase
{
	public TutorialPhase(string phaseName, IList<TutorialRequirement> requirements)
	{
		PhaseName = phaseName;
		AllRequirements = new List<TutorialRequirement>(requirements).AsReadOnly();
	}

	public string PhaseName { get; private set; }
	public IList<TutorialRequirement> AllRequirements { get; private set; }
	public IObservableValue<bool> IsActive { get { return isActive; } }
	public IObservableValue<bool> IsComplete { get { return isComplete; } }
	public IObservableValue<TutorialRequirement> CurrentRequirement { get { return currentRequirement; } }

	public void UpdateRequirements()
	{
		bool active = false;
		bool allSatisfied = true;
		bool sufficientSatisfied = false;
		TutorialRequirement current = null;
		foreach (var requirement in AllRequirements)
		{
			requirement.UpdateSatisfaction();
			active |= requirement.IsAvailable.Current;
			if (requirement.IsSatisfied.Current)
			{
				sufficientSatisfied |= requirement.Descriptor != null && requirement.Descriptor.IsSufficientForPhaseCompletion;
			}
			else
			{
				allSatisfied = false;
				if (current == null && requirement.IsAvailable.Current)
				{
					current = requirement;
				}
			}
		}

		bool complete = allSatisfied || sufficientSatisfied;
		isActive.UpdateValue(active);
		isComplete.UpdateValue(complete);
		currentRequirement.UpdateValue(complete ? null : current);
	}

	private readonly ObservableStruct<bool> isActive = new ObservableStruct<bool>(false);
	private readonly ObservableStruct<bool> isComplete = new ObservableStruct<bool>(false);
	private readonly ObservableClass<TutorialRequirement> currentRequirement = new ObservableClass<TutorialRequirement>(null);
}
