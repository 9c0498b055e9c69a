/*
 * Walks the generated tutorial phases in order and publishes the active phase, its current
 * requirement and an overall done flag as observables. Every public getter calls Initialize first,
 * which fills the phase list and computes the starting phase. Update then re-evaluates the phases
 * each frame until all are complete.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;

public class TutorialTracker : DALRARA.SwitchBlade.SwitchBladeInitializableBehaviour
{
	[DALRARA.SwitchBlade.SwitchBladeInject]
	private ITutorialPhaseGenerator phaseGenerator;

	public IObservableValue<TutorialPhase> ActivePhase { get { Initialize(); return activePhase; } }
	public IObservableValue<TutorialRequirement> CurrentRequirement { get { Initialize(); return currentRequirement; } }
	public IObservableValue<bool> IsComplete { get { Initialize(); return allPhasesComplete; } }

	protected override void Initialized()
	{
		phases.AddRange(phaseGenerator.GeneratePhases());
		UpdateCurrentPhase();
	}

	public IList<TutorialBeg> GetAllActiveBegs()
	{
		Initialize();
		// With no current requirement, this returns a new empty list rather than null.
		if (currentRequirement.Current != null)
		{
			return currentRequirement.Current.GetAllActiveBegs();
		}

		return new List<TutorialBeg>();
	}

	public T GetActiveBeg<T>() where T: TutorialBeg
	{
		Initialize();
		var req = currentRequirement.Current;
		if (req != null)
		{
			return req.GetBeg<T>();
		}

        // Null is returned when no requirement is current.
        return null;
	}

	private void Update()
	{
		// Let this grind to almost a halt one we are done tutorial wise.
		if (IsComplete.Current)
		{
			return;
		}

		UpdateCurrentPhase();
	}

	private void UpdateCurrentPhase()
	{
		// currentPhaseIndex only moves forward, past completed phases. With phases [complete,
		// active-incomplete], the index advances to 1 and that phase is published. An inactive
		// phase clears both observables and halts the walk without advancing.
		while (currentPhaseIndex < phases.Count)
		{
			var phase = phases[currentPhaseIndex];
			phase.UpdateRequirements();
			if (!phase.IsActive.Current)
			{
				activePhase.UpdateValue(null);
				currentRequirement.UpdateValue(null);
				return;
			}

			if (!phase.IsComplete.Current)
			{
				activePhase.UpdateValue(phase);
				currentRequirement.UpdateValue(phase.CurrentRequirement.Current);
				return;
			}

			++currentPhaseIndex;
		}

		// Reached only once every phase has been passed. It sets IsComplete, which stops the
		// per-frame work in Update.
		activePhase.UpdateValue(null);
		currentRequirement.UpdateValue(null);
		allPhasesComplete.UpdateValue(true);
	}

	/// <summary>
	/// Call this to forcefully mark all of the tutorial phases as finished when the player has completed the tutorial phases as a different user.
	/// </summary>
	public void ForceFinishAllPhases()
	{
		foreach (var phase in phases)
		{
			if (!phase.IsComplete.Current)
			{
				foreach (var requirement in phase.AllRequirements)
				{
					if (!requirement.IsSatisfied.Current)
					{
						requirement.ForceSatisfy();
					}
				}
			}
		}

		// Recomputes the state so the phase index, the observables and the completion flag reflect
		// the forced requirements.
		UpdateCurrentPhase();
	}

	private List<TutorialPhase> phases = new List<TutorialPhase>();
	private ObservableClass<TutorialPhase> activePhase = new ObservableClass<TutorialPhase>(null);
	private ObservableClass<TutorialRequirement> currentRequirement = new ObservableClass<TutorialRequirement>(null);
	private ObservableStruct<bool> allPhasesComplete = new ObservableStruct<bool>(false);
	private int currentPhaseIndex = 0;
}
