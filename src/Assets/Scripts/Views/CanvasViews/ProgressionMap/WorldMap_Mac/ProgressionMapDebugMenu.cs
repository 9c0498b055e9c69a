/*
 * A debug dropdown that forces every node of the current zone to unlock, lock or complete, or
 * turns on free navigation between zone indicators. Each action first requests a lens that makes
 * the debug provider skip queued actions, which leaves node state changes with no queue built. It
 * also requests a lens that blocks the root queue from executing. Both lenses are finished in
 * reverse order afterwards. currentZone is set only by the scroll controller's transition-finished
 * event, which this menu listens to while enabled.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ProgressionMapDebugMenu : SwitchBladeInitializableBehaviour
{
	[SerializeField]
	Button buttonToggleMenu;

	[SerializeField]
	GameObject dropDownPanelRoot;

	[SerializeField]
	Button buttonUnlockZone;

	[SerializeField]
	Button buttonLockZone;

	[SerializeField]
	Button buttonCompleteZone;

	[SerializeField]
	Button buttonUnlockAllZone;

	[SwitchBladeInject]
	IWorldMapStructureProvider worldMap;

	[SwitchBladeInject]
	MMMWorldMapActionQueue rootActionQueue;

	[SwitchBladeInject]
	MMMWorldMapScrollingController scrollController;

	[SwitchBladeInject]
	WorldMapDebugProvider debugProvider;

	[SwitchBladeInject]
	NodeRewardGenerator nodeRewardGenerator;

	[SwitchBladeInject]
	RewardManager rewardManager;

	[SwitchBladeInject]
	ProgressionMapPanel progressionMapPanel;

	[SwitchBladeInject]
	Inventory inventory;

	MMMMapZone currentZone;

	protected override void Initialized()
	{
		buttonToggleMenu.onClick.AddListener(OnPressToggleMenu);

		buttonUnlockZone.onClick.AddListener(OnPressUnlockZone);
		buttonLockZone.onClick.AddListener(OnPressLockZone);
		buttonCompleteZone.onClick.AddListener(OnPressCompleteZone);
		buttonUnlockAllZone.onClick.AddListener(OnPressFreeNavigate);

		dropDownPanelRoot.SetActive(false);

		var layout = gameObject.GetComponent<LayoutGroup>();
		// The top padding is the HUD top margin rounded to whole pixels.
		layout.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin);

		if (isActiveAndEnabled)
		{
			// If the object is already active when initialized, it subscribes to zone transitions
			// right away.
			InitializedThenEnabled();
		}
	}

	protected override void InitializedThenEnabled()
	{
		scrollController.OnTransitionIntoZoneFinished += OnZoneTransitionFinished;
	}

	private void OnDisable()
	{
		// After disabling, currentZone keeps the last zone seen.
		scrollController.OnTransitionIntoZoneFinished -= OnZoneTransitionFinished;
	}

	private void OnZoneTransitionFinished(MMMMapZone zone)
	{
		currentZone = zone;
	}

	private void OnPressToggleMenu()
	{
		dropDownPanelRoot.SetActive(!dropDownPanelRoot.activeSelf);
	}

	private void OnPressUnlockZone()
	{
		// Both lenses are held while nodes change state and are released in reverse order of the
		// requests.
		ILens lensSkipAnimations = debugProvider.RequestSkipQueuedActions();
		ILens lensPreventActions = rootActionQueue.RequestPreventExecution();

		// currentZone is set only after a zone transition has finished.
		foreach (MMMMapNode node in currentZone.Nodes)
		{
			if (node.State == WorldMapNodeState.Locked)
			{
				node.BaseNode.Unlock();
			}
		}

		lensPreventActions.Finish();
		lensSkipAnimations.Finish();
	}

	private void OnPressFreeNavigate()
	{
		ILens lensSkipAnimations = debugProvider.RequestSkipQueuedActions();
		ILens lensPreventActions = rootActionQueue.RequestPreventExecution();

		// Free navigation works on the panel's zone indicators, not on nodes.
		var zoneIndicators = progressionMapPanel.ZoneIndicators;

		zoneIndicators.SetDebugOverride(true);
		zoneIndicators.SetLockOnNextZoneIndicator(true,true);
		zoneIndicators.SetLockOnPreviousZoneIndicator(true);

		lensPreventActions.Finish();
		lensSkipAnimations.Finish();
	}

	private void OnPressLockZone()
	{
		ILens lensSkipAnimations = debugProvider.RequestSkipQueuedActions();
		ILens lensPreventActions = rootActionQueue.RequestPreventExecution();

		foreach (MMMMapNode node in currentZone.Nodes)
		{
			if (node.State != WorldMapNodeState.Locked)
			{
				node.BaseNode.Lock();
			}
		}

		lensPreventActions.Finish();
		lensSkipAnimations.Finish();
	}

	private void OnPressCompleteZone()
	{
		ILens lensSkipAnimations = debugProvider.RequestSkipQueuedActions();
		ILens lensPreventActions = rootActionQueue.RequestPreventExecution();

		foreach (MMMMapNode node in currentZone.Nodes)
		{
			// Nodes that are already Complete are left untouched, so no rewards are granted for
			// them.
			if (node.State != WorldMapNodeState.Complete)
			{
				if (currentZone != null )
				{
					if (node is MMMMapNodeEncounter)
					{
						var encounter = node as MMMMapNodeEncounter;

						// Encounter nodes have their rewards generated, granted and collected
						// before being completed; other node types are only completed.
						RewardInformation rewards = nodeRewardGenerator.GenerateRewardInformation(currentZone.ZoneData, encounter.EncounterData, true);
						rewardManager.GetRewards(rewards.fixedReward, rewards.lotteryReward, null);
						rewardManager.CollectRewards(null, 40, inventory.GetEquippedCharacterInstanceIds());
					}
				}

				// Completing the model fires its completed event, which the node view turns into a
				// state report.
				node.BaseNode.Complete();
			}
		}

		lensPreventActions.Finish();
		lensSkipAnimations.Finish();
	}
}
