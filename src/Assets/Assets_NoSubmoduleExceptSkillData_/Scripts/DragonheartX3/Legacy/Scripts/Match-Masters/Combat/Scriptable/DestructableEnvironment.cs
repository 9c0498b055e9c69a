/*
 * Fires the configured animator trigger and resolves a promise when DestroyEnviroment is called;
 * MatchEnvironment uses that promise to drop the piece from its pool. The promise resolves
 * immediately, not when the animation finishes.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

public class DestructableEnvironment : SwitchBladeInitializableBehaviour {

	public Animator animator;
	public string destructionTrigger;
	
	Deferred enviromentDestroyedDeferred = new Deferred();

	protected override void Initialized() {
		base.Initialized();
	}

	public void DestroyEnviroment() {
		animator.SetTrigger(destructionTrigger);
		enviromentDestroyedDeferred.Resolve();
	}

	public IPromise EnviromentDestroyedPromise {
		get {
			return enviromentDestroyedDeferred;
		}
	}

}
