using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.AnalyticsService;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

/// <summary>
/// Picks the starting map focus and queues zone scrolls and node completions for pending encounter
/// wins. Saving is held until the action queue drains.
/// </summary>
public class WorldMapStartupController : SwitchBladeInitializableBehaviour
{
    // Injection

    [SwitchBladeInject]
    private MMMWorldMapScrollingController scrollController;

    [SwitchBladeInject]
    private GalaxyProgressManager galaxyProgressManager;

    [SwitchBladeInject]
    private MMMSaveManager saveManager;

    [SwitchBladeInject]
    private IWorldMapStructureProvider worldMap;

    [SwitchBladeInject]
    private MMMWorldMapActionQueue actionQueue;

    [SwitchBladeInject]
    private IWorldMapNodeActionPriorityProvider priorityProvider;

    [SwitchBladeInject]
    private NextZoneUnlockedSignal signalNextZoneUnlocked;

    [SwitchBladeInject]
    private TutorialTracker tutorialTracker;

    [SwitchBladeInject]
    private RenroRiaSceneDatabase sceneDatabase;

    [SwitchBladeInjectOptional]
    private AnalyticsEventFactory analyticsEventFactory;

    private ILens pendingDeferredSave;

    // Setup

    protected override void Initialized()
    {
        // Subscribes now only if already active and enabled.
        if (isActiveAndEnabled)
            InitializedThenEnabled();
    }

    protected override void InitializedThenEnabled()
    {
        actionQueue.OnFinishedExecution += OnActionQueueFinishedExecution;
    }

    private void OnDisable()
    {
        // While disabled, queue completion does not reach the handler. OnDestroy still releases
        // any held save.
        actionQueue.OnFinishedExecution -= OnActionQueueFinishedExecution;
    }

    private void OnDestroy()
    {
        // If we still have a deferred save around at destroy, release it
        if (pendingDeferredSave != null)
        {
            pendingDeferredSave.Finish();
            pendingDeferredSave = null;
        }
    }

    // Update

    public void SetupStartingState()
    {
        // Runs before any injected field below is read.
        Initialize();

        // Figure out which node we want to show as our destination

        MMMMapZone zoneToFocus = null;
        MMMMapNode nodeToFocus = null;

        GalaxyProgress galaxyProgress = galaxyProgressManager.GetOrCreateGalaxyProgress(worldMap.GalaxyId);

        // Focus falls back to the first zone when no zone id is stored or it no longer resolves.
        // In that case nodeToFocus stays null.
        if (galaxyProgress.ZoneIdToFocusOn != null)
        {
            zoneToFocus = worldMap.GetZone(galaxyProgress.ZoneIdToFocusOn);
            if (zoneToFocus != null)
            {
                nodeToFocus = worldMap.GetNode(galaxyProgress.ZoneIdToFocusOn, galaxyProgress.NodeIdToFocusOn);
            }
        }

        // With no zones, zoneToFocus stays null and no focus transition is queued.
        if (zoneToFocus == null && worldMap.Zones.Count > 0)
        {
            zoneToFocus = worldMap.Zones[0];
        }

        // Initialize the node objects, now that state is configured

        foreach (MMMMapZone zone in worldMap.Zones)
        {
            foreach (MMMMapNode node in zone.Nodes)
            {
                // Nodes are initialized before any result is popped, so completion actions act on
                // initialized nodes.
                node.Initialize();
            }
        }

        // Now go through and check for any pending encounter completions that we need to unlock
        // We'll display any node transitions at the bottom of the list.

        bool processedEncounterResult = false;
        // Results are popped until null, so each is consumed once. Non-win outcomes are only
        // logged.
        WorldMapEncounterResult encounterResult = galaxyProgress.PopEncounterResult();

        while (encounterResult != null)
        {
            Snitch.Log("Popped encounter result: " + encounterResult.Outcome + ": " + encounterResult.ZoneId + " - " + encounterResult.NodeId);

            if (encounterResult.Outcome == EncounterOutcome.win)
            {
                MMMMapNode node = worldMap.GetNode(encounterResult.ZoneId, encounterResult.NodeId);

                // Missing nodes and nodes already Complete are skipped, so a repeated win queues
                // nothing.
                if (node != null && node.State != WorldMapNodeState.Complete)
                {
                    // Freeze saving progress until zone transition complete
                    if (pendingDeferredSave == null)
                    {
                        // Only one deferred save is held however many wins are processed. It is
                        // released when the queue finishes or on destroy.
                        pendingDeferredSave = saveManager.RequestDeferredSave();

                    }

                    MMMMapZone targetZone = worldMap.GetZone(node.ParentZoneId);

                    // After the scrolling transition is complete, actually update the node state and complete it.
                    {
                        // Each action pops its own priority, the transition before the completion.
                        SimplePrioritizedAction actionZoneTransition = new SimplePrioritizedAction("transition_to_zone:" + targetZone.Id, priorityProvider.PopNextNodeActionPriority());
                        actionZoneTransition.OnStart += () =>
                        {
                            scrollController.AdvanceToZone(targetZone)
                                .Always(actionZoneTransition.Finish);
                        };
                        actionQueue.Enqueue(actionZoneTransition);
                    }

                    // We can show the completed "award ball" as soon as we return to this level-select and proceed
                    {
                        SimplePrioritizedAction actionCompleteNode = new SimplePrioritizedAction("complete_node:" + node.ParentZoneId + "-" + node.Id, priorityProvider.PopNextNodeActionPriority());
                        actionCompleteNode.OnStart += () =>
                        {
                            // Complete the node
                            node.BaseNode.Complete();

                            // Finished right after Complete, so the next queued action can start
                            // at once.
                            actionCompleteNode.Finish();
                        };
                        actionQueue.Enqueue(actionCompleteNode);
                    }

                    // Record that we had at least one transition
                    processedEncounterResult = true;
                }
            }

            encounterResult = galaxyProgress.PopEncounterResult();
        }

        // Now, if we didn't actually have to go anywhere, just transition to target zone.
        // If we had to do a completion transition, that scroll will handle transitioning us 
        // to a fixed zone we need for showing the completed award.

        if (!processedEncounterResult)
        {
            // This path alone passes true and nodeToFocus to the scroll.
            if (zoneToFocus != null)
            {
                Snitch.Log("No pending encounter completions, transitioning to last interacted node.");

                SimplePrioritizedAction actionTransition = new SimplePrioritizedAction("transition_to_zone:" + zoneToFocus.Id, priorityProvider.PopNextNodeActionPriority());
                actionTransition.OnStart += () =>
                {
                    scrollController.AdvanceToZone(zoneToFocus, true, nodeToFocus)
                        .Always(actionTransition.Finish);
                };
                actionQueue.Enqueue(actionTransition);
            }
        }
    }

    // Event Handlers

    private void OnActionQueueFinishedExecution()
    {
        // At this point, we don't want to skip any saving opportunities, lets save the game now
        if (pendingDeferredSave != null)
        {
            pendingDeferredSave.Finish();
            pendingDeferredSave = null;
        }
    }
}
