/*
 * Builds an encounter through the injected encounter factory from this object's serialized fixed
 * and lottery reward assets, passing null for the first two arguments, and logs the name of the
 * game object providing it.
 */
using DALRARA.SwitchBlade;


using Zenject;
using UnityEngine;

public class DefaultEncounter : SwitchBladeInitializableBehaviour {

	[Inject]
	Inventory inventory;

	[SerializeField]
	private FixedRewardsScriptable fixedRewardScriptable;
	[SerializeField]
	private LotteryRewardsScriptable lotteryRewardScriptable;

	// Inject
	[SwitchBladeInject]
	private GameConstantsScriptable gameConstants;
	[SwitchBladeInject]
	private RenroRiaSceneDatabase sceneDatabase;
	[SwitchBladeInject]
	private CombatCharacterInstanceRecipe.FactoryFromInventoryCharacter characterRecipeFactory;
	[SwitchBladeInject]
	private EncounterFactoryDefault encounterFactory;

	protected override void Initialized() {
		base.Initialized();
	}

	public IEncounterInstance GetEncounter() {
		Snitch.Log("CombatEncounterOverride: Encounter Overridden by: " + gameObject.name);

		// Each call creates a new encounter; nothing is cached between calls.
		var encounter = encounterFactory.Create(null, null, fixedRewardScriptable, lotteryRewardScriptable);


		return encounter;
	}
}
