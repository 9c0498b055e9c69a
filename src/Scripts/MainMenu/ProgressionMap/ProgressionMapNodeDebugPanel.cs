/*
 * Debug control that force-completes the currently selected map node. On click, if a node is
 * selected and not yet complete, it opens a deferred save and resolves any pending selection
 * promise as dismissed by the UI. It then grants the rewards of an encounter node, completes the
 * node and finishes the save.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ProgressionMapNodeDebugPanel : SwitchBladeInitializableBehaviour {
    [SerializeField]
    Button buttonComplete;
    [SwitchBladeInject]
    ISelectedNodeProvider selectedNodeProvider;
    [SwitchBladeInject]
    ProgressionMapPanel progressionMap;
    [SwitchBladeInject]
    IWorldMapStructureProvider worldMap;
    [SwitchBladeInject]
    NodeRewardGenerator nodeRewardGenerator;
    [SwitchBladeInject]
    RewardManager rewardManager;
    [SwitchBladeInject]
    MMMSaveManager saveManager;
    [SwitchBladeInject]
    Inventory inventory;
    /// <summary>
    /// Hooks the complete button once, and runs the enabled hook right away if the object is
    /// already active.
    /// </summary>
    protected override void Initialized() {
        buttonComplete.onClick.AddListener(OnButtonComplete);
        if (isActiveAndEnabled) {
            InitializedThenEnabled();
        }
    }
    protected override void InitializedThenEnabled() {

    }
    void OnDisable() { }

    void OnButtonComplete() {
        if (selectedNodeProvider.SelectedNode != null && selectedNodeProvider.SelectedNode.Node.State != WorldMapNodeState.Complete) {
            var deferredSave = saveManager.RequestDeferredSave();

            var selectedNode = selectedNodeProvider.SelectedNode;

            if (selectedNodeProvider.SelectedNodePromise != null && selectedNodeProvider.SelectedNodePromise.IsPending()) {
                selectedNodeProvider.SelectedNodePromise.Resolve(NodeDeselectionReason.DismissedByUI);
            }

            var zone = worldMap.GetZone(selectedNode.Node.ParentZoneId);
            // Rewards are granted only for encounter nodes whose parent zone is found; other nodes
            // are completed without rewards.
            if (zone != null && selectedNode is MMMNodeViewEncounter) {
                var encounter = selectedNode as MMMNodeViewEncounter;
                var rewardInfo = nodeRewardGenerator.GenerateRewardInformation(zone.ZoneData, encounter.EncounterNode.EncounterData, true);
                rewardManager.GetRewards(rewardInfo.fixedReward, rewardInfo.lotteryReward, null);
                rewardManager.CollectRewards(null, 40, inventory.GetEquippedCharacterInstanceIds());
            }

            // Complete the node.
            selectedNode.Node.BaseNode.Complete();

            // Closes the deferred save opened at the start of the click, after both the rewards
            // and the completion.
            deferredSave.Finish();
        }
    }
}
