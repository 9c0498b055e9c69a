/*
 * Holds the left and right character anchor transforms, plays environment animations with a
 * completion promise, and breaks destructible pieces as damage builds up. On initialization it
 * collects child DestructableEnvironment components, removes each one from the pool when its
 * destroyed promise resolves, and subscribes to the damage events of every character on both
 * teams. Each destroyOnHitAmount-th hit destroys one random remaining piece.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnvironmentCharacterLocationData {

	public Transform OutOfBattleLocation;
	public Transform InBattleLocation;
	public Transform SupportLocation;
}

public class MatchEnvironment : SwitchBladeInitializableBehaviour, IMatchEnvironment {

	[SwitchBladeInject]
	private CombatSystem combatSystem;

	int hitsCounter;

	private List<DestructableEnvironment> myDestructableEnviroments = new List<DestructableEnvironment>();

	[SerializeField]
	private int destroyOnHitAmount = 5;

	[SerializeField]
	private EnvironmentCharacterLocationData characterLocationLeft;

	[SerializeField]
	private EnvironmentCharacterLocationData characterLocationRight;

	[SerializeField]
	private Animator environmentAnimations;

	public IPromise RunAnimation(string animationState) {
		Deferred d = new Deferred();
		// An inactive object cannot start coroutines, so the promise resolves at once and callers
		// are not left waiting.
		if (gameObject.activeInHierarchy) {
			StartCoroutine(Animate(animationState, d));
		} else {
			d.Resolve();
		}
		return d;
	}

	IEnumerator Animate(string animationState, Deferred resolveWhenDone) {
		environmentAnimations.Play(animationState, 0);

		// Waits while layer 0 is transitioning, or while the requested state is playing and has
		// not finished its first pass (normalizedTime below 1). If another state is current after
		// the transition, the loop ends.
		while (environmentAnimations.IsInTransition(0) || (environmentAnimations.GetCurrentAnimatorStateInfo(0).IsName(animationState) && environmentAnimations.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)) {
			yield return null;
		}

		resolveWhenDone.Resolve();
	}

	public EnvironmentCharacterLocationData CharacterLocationLeft {
		get {
			return characterLocationLeft;
		}
	}

	public EnvironmentCharacterLocationData CharacterLocationRight {
		get {
			return characterLocationRight;
		}
	}

	protected override void Initialized() {
		base.Initialized();
		gameObject.GetComponentsInChildren<DestructableEnvironment>(myDestructableEnviroments);
		foreach(var enviroment in myDestructableEnviroments) {
			// Removing resolved pieces keeps destroyed ones from being chosen again.
			enviroment.EnviromentDestroyedPromise.Done(() => {
				myDestructableEnviroments.Remove(enviroment);
			});
		}

		foreach (var character in combatSystem.LeftTeamFacade.CombatTeam.GetAllCharacterControllers()) {
			character.OnCharacterTakesDamage += CharacterTakesDamage;
		}
		foreach (var character in combatSystem.RightTeamFacade.CombatTeam.GetAllCharacterControllers()) {
			character.OnCharacterTakesDamage += CharacterTakesDamage;
		}
	}

	protected override void Start() {
		base.Start();
	}

	void CharacterTakesDamage(CharacterController.DamageResult result) {
		hitsCounter++;
		// With the default of 5, hits 5, 10, 15 each break one piece. The value must not be zero,
		// since the modulo would then throw.
		if (hitsCounter % destroyOnHitAmount == 0) {
			DestroyEnviromentPiece();
		}
	}

	void DestroyEnviromentPiece() {
		if(myDestructableEnviroments.Count > 0) {
			// The integer Range excludes its upper bound, so the index runs from 0 to Count - 1.
			int index = UnityEngine.Random.Range(0, myDestructableEnviroments.Count);
			myDestructableEnviroments[index].DestroyEnviroment();
		}
	}
}
