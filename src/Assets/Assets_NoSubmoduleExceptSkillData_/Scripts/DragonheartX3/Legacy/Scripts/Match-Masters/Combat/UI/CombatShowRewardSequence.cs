/*
 * Delegates the battle result sequence to the sequence panel service and returns the promise it
 * produces; by default the sequence is shown as a win with no collected rewards. The nested
 * Factory creates the component on a new game object through the injected instantiator.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using Zenject;

public class CombatShowRewardSequence : SwitchBladeInitializableBehaviour {

	[SwitchBladeInject]
	private SequencePanelService sequencePanelService;

	public IPromise ShowSequence(bool isWin = true, CollectedRewards collectedRewards = null) {
		return sequencePanelService.BattleResultSequence(isWin, collectedRewards);
	}

	public class Factory : IFactory<CombatShowRewardSequence> {

		[Inject]
		private IInstantiator instantiator;

		public CombatShowRewardSequence Create() {
			var result = instantiator.InstantiateComponentOnNewGameObject<CombatShowRewardSequence>();
			return result;
		}
	}
}
