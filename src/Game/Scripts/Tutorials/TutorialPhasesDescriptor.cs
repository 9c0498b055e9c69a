using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;

public class TutorialPhasesDescriptor : MonoBehaviour, ITutorialPhaseGenerator
{
	[Serializable]
	public class PhaseDescriptor
	{
		public string PhaseName;
		public List<BaseTutorialRequirementDescriptor> Requirements = new List<BaseTutorialRequirementDescriptor>();
	}

	public List<PhaseDescriptor> Phases = new List<PhaseDescriptor>();

	[SwitchBladeInject]
	private TutorialRequirementFactory requirementFactory;

	public IList<TutorialPhase> GeneratePhases()
	{
		var phases = new List<TutorialPhase>();
		foreach (var phase in Phases)
		{
			var requirements = new List<TutorialRequirement>();
			foreach (var descriptor in phase.Requirements)
			{
				requirements.Add(requirementFactory.Create(descriptor));
			}
			phases.Add(new TutorialPhase(phase.PhaseName, requirements));
		}
		return phases;
	}
}
