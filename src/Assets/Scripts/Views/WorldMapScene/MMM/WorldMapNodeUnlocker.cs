/*
 * Unlocks world map nodes in order within the zone currently shown. The current zone is set when
 * the scrolling controller finishes a transition into a zone. A scan runs at that point and after
 * every completed node. The first node unlocks when the previous zone is absent, empty or has its
 * last node complete, and each later node unlocks when the node before it is complete. Completing
 * the current zone's last node, when a next zone exists, fires the next-zone-unlocked signal.
 */
using System;
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.CameraTools;

public class WorldMapNodeUnlocker : SwitchBladeInitializableBehaviour
{
	[SwitchBladeInject]
	MMMWorldMapScrollingController scrollController;

	[SwitchBladeInject]
	MMMSaveManager saveManager;

    [SwitchBladeInject]
    IWorldMapStructureProvider worldMap;

    [SwitchBladeInject]
    NodeCompletedSignal nodeCompletedSignal;

    [SwitchBladeInject]
    NextZoneUnlockedSignal nextZoneUnlockedSignal;

    [SwitchBladeInject]
    private GalaxyProgress galaxyProgress;

    private MMMMapZone currentZone;
    
    protected override void Initialized()
    {
        if( isActiveAndEnabled )
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        scrollController.OnTransitionIntoZoneFinished += OnZoneTransitionFinished;
        nodeCompletedSignal += OnNodeCompleted;
    }

    private void OnDisable()
    {
        scrollController.OnTransitionIntoZoneFinished -= OnZoneTransitionFinished;
        nodeCompletedSignal -= OnNodeCompleted;
    }

    private void OnZoneTransitionFinished( MMMMapZone zone )
    {
        currentZone = zone;
        ScanForAndUnlockNodes();
    }

    private void OnNodeCompleted( MMMMapNode node )
    {
        ScanForAndUnlockNodes();

        // Zone IDs are compared case-insensitively; this relies on a zone transition having set
        // currentZone before any node completes.
        if( string.Compare(node.ParentZoneId, currentZone.Id, true) == 0 )
        {
            MMMMapZone nextZone = worldMap.GetNextZone(node.ParentZoneId);
            if (nextZone != null &&
                currentZone.Nodes.Count > 0 &&
                currentZone.Nodes[currentZone.Nodes.Count - 1] == node)
            {
                nextZoneUnlockedSignal.Fire();
            }
        }
    }

    private void ScanForAndUnlockNodes()
    {
		if (currentZone == null)
			return;

        Snitch.Log("Scanning for newly unlocked nodes in the current zone...");

        // A deferred save is requested only at the first unlock and finished at the end of the
        // scan, so a scan that unlocks nothing never requests one.
        ILens saveLens = null;
        MMMMapZone prevZone = worldMap.GetPreviousZone(currentZone.Id);

		if( currentZone.Nodes.Count > 0 )
		{
			//check the first node to see if its the sequential next node after completing the last node of the previous zone
			if (currentZone.Nodes[0].State == WorldMapNodeState.Locked)
			{
				if (prevZone == null || prevZone.Nodes.Count < 1 || prevZone.Nodes[prevZone.Nodes.Count - 1].State == WorldMapNodeState.Complete)
				{
					if (saveLens == null)
					{
						saveLens = saveManager.RequestDeferredSave();
					}
	            
					Snitch.Log("Unlocking first node (" + currentZone.Nodes[0].Id + ") of current zone (" + currentZone.Id + ")...");
	                currentZone.Nodes[0].BaseNode.Unlock();
	                galaxyProgress.SetNodeToFocusOn(currentZone.Id, currentZone.Nodes[0].Id);
				}
			}

			// Example: states Complete, Complete, Locked, Locked unlock only index 2 in this pass,
			// because index 3 waits for index 2 to be completed; the focus node is set to the last
			// node unlocked.
			for (int i = 1; i < currentZone.Nodes.Count; i++)
			{
				MMMMapNode prevNode = currentZone.Nodes[i-1];
				MMMMapNode node = currentZone.Nodes[i];
				
				if (node.State == WorldMapNodeState.Locked && prevNode.State == WorldMapNodeState.Complete)
				{
		            if (saveLens == null)
		            {
		                saveLens = saveManager.RequestDeferredSave();
		            }
		            
		            Snitch.Log("Unlocking node (" + node.Id + ") because previous node (" + prevNode.Id + ") is complete...");
					node.BaseNode.Unlock();
	                galaxyProgress.SetNodeToFocusOn(currentZone.Id, node.Id);	
				}
	        }
        }
		
		if( saveLens != null )
		{
			saveLens.Finish();
		}
    }
}
