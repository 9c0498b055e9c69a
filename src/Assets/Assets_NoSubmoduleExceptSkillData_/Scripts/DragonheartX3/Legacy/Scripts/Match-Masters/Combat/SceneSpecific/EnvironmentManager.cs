/*
 * Holds a set of combat environments, each owned by a HandledEnvironmentLens with a priority, and
 * keeps only the highest-priority one active. Initialization creates a parent "Environment" object
 * and adds the encounter's own environment at priority 0. AddEnvironment builds each environment
 * inactive, then re-evaluates; the lens's Always hook re-evaluates again. The chosen environment's
 * left and right character location data are pushed into observables before the
 * current-environment observable changes. Finishing a lens destroys its environment's game object.
 */
using System;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Zenject;
using Zenject;
using UnityEngine;

/// <summary>
/// Finish reads EnvironmentFacade.gameObject, so LoadLens must have run before the lens is
/// finished.
/// </summary>
public class HandledEnvironmentLens : Lens {

	public CombatEnvironmentFacade EnvironmentFacade { get; private set; }
	public float Priority { get; private set; }

	public void LoadLens(CombatEnvironmentFacade environmentFacade, float priority) {
		EnvironmentFacade = environmentFacade;
		Priority = priority;
	}

	public override void Finish() {
		GameObject.Destroy(EnvironmentFacade.gameObject);
		base.Finish();
	}


}

public struct HandledEnvironment {
	IEncounterEnvironment environmentBase;
	CombatEnvironmentFacade environmentFacade;

	public HandledEnvironment(IEncounterEnvironment environmentBase, CombatEnvironmentFacade environmentFacade) {
		this.environmentBase = environmentBase;
		this.environmentFacade = environmentFacade;
	}
}

public class EnvironmentManager : SwitchBladeInitializableBehaviour {

	// External Injections
	[SwitchBladeInject]
	private IEncounterInstance combatEncounter;
	[SwitchBladeInject]
	private CombatEnvironmentInstaller.CombatEnvironmentFactory combatEnvironmentFactory;
	[SwitchBladeInject]
	private IInstantiator instantiator;

	private Transform environmentTransform;

	ObservableClass<CombatEnvironmentFacade> currentEnvironment = new ObservableClass<CombatEnvironmentFacade>(null);
	LensManager<HandledEnvironmentLens> handledEnvironmentLens = new LensManager<HandledEnvironmentLens>();

	ObservableClass<EnvironmentCharacterLocationData> leftEnvironmentCharacterLocationData = new ObservableClass<EnvironmentCharacterLocationData>(null);
	ObservableClass<EnvironmentCharacterLocationData> rightEnvironmentCharacterLocationData = new ObservableClass<EnvironmentCharacterLocationData>(null);

	protected override void Initialized() {
		environmentTransform = instantiator.CreateEmptyGameObject("Environment").transform;
		// All environments are parented under this transform, which is placed at local (1000,
		// 1000, 0).
		environmentTransform.localPosition = new Vector3(1000, 1000);
		AddEnvironment(combatEncounter.EncounterEnvironment, 0f);
	}

	public HandledEnvironmentLens AddEnvironment(IEncounterEnvironment encounterBase, float priority) {
		var handledLens = handledEnvironmentLens.CreateLens();

		var environment = combatEnvironmentFactory.Create(environmentTransform, encounterBase);
		// Starting inactive means only the winner chosen in OnLensesChanged is ever shown.
		environment.gameObject.SetActive(false);
		handledLens.LoadLens(environment, priority);

		// Evaluating right away lets a higher-priority environment replace the current one
		// immediately.
		OnLensesChanged();
		handledLens.Always(OnLensesChanged);
		return handledLens;
	}

	private void OnLensesChanged() {
		// Requires at least one lens; First throws on an empty sequence. Example: the initial
		// environment at 0 plus an added one at 1 makes the added one active; one added at -1
		// stays hidden. Ties go to whichever comes first in TypedLenses.
		var highestPriority = handledEnvironmentLens.TypedLenses.OrderByDescending(x => x.Priority).First();
		// When the winner is unchanged, nothing is toggled and no observable fires.
		if (currentEnvironment.Current != highestPriority.EnvironmentFacade) {
			if (currentEnvironment.Current != null) {
				currentEnvironment.Current.gameObject.SetActive(false);
			}
			highestPriority.EnvironmentFacade.gameObject.SetActive(true);

			// Location data is updated before currentEnvironment so its listeners already find
			// matching character anchors.
			leftEnvironmentCharacterLocationData.UpdateValue(highestPriority.EnvironmentFacade.MatchEnvironment.CharacterLocationLeft);
			rightEnvironmentCharacterLocationData.UpdateValue(highestPriority.EnvironmentFacade.MatchEnvironment.CharacterLocationRight);

			currentEnvironment.UpdateValue(highestPriority.EnvironmentFacade);
		}
	}

	public IObservableValue<CombatEnvironmentFacade> CurrentCombatEnvironmentFacade {
		get {
			return currentEnvironment;
		}
	}

	/// <summary>
	/// Every direction other than Right returns the left data.
	/// </summary>
	public EnvironmentCharacterLocationData RequestEnvironmentCharacterLocationData(Direction facingDirection) {
		if (facingDirection == Direction.Right) {
			return RightEnvironmentCharacterLocationData.Current;
		} else {
			return LeftEnvironmentCharacterLocationData.Current;
		}
	}

	public IObservableValue<EnvironmentCharacterLocationData> LeftEnvironmentCharacterLocationData {
		get {
			return leftEnvironmentCharacterLocationData;
		}
	}

	public IObservableValue<EnvironmentCharacterLocationData> RightEnvironmentCharacterLocationData {
		get {
			return rightEnvironmentCharacterLocationData;
		}
	}
}
