/*
 * Spawns combat logic objects for one or more characters and can run them as combat sequences.
 * DispatchEvent enqueues the logic at once on the owner's team ability processor.
 * RequestQueueSegment instead returns a deferred segment that builds sequence segments only when
 * the queue runs it. With a target selector, each current valid target gets its own instance;
 * otherwise one instance goes to the owning tile's character or to the active character. When
 * several segments result, spawnMode decides whether they run concurrently or in a sequential
 * queue.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using System.Collections.Generic;

public class OnActionSpawnCombatLogic : SwitchBladeInitializableBehaviour, IActionResponder, IQueueSegmentCreator, IAIAbilitySequenceProvider {

    public GameObject AbilitySequenceGO {
        get{ return abilitySequenceGO; }
    }
    /// <summary>
    /// An injected visual, when present, takes precedence over the serialized one.
    /// </summary>
    public QueueSegmentVisual QueueSegmentVisuals {
        get { 
            if(injectedQueueSegmentVisual == null)
                return queueSegmentVisual;
            return injectedQueueSegmentVisual;
        }
    }

    [SerializeField] private GameObject abilitySequenceGO;
    [SerializeField] private QueueSegmentVisual queueSegmentVisual;
    [SerializeField] private TargetSelector targetSelectionOverride;
    [SerializeField] private SpawnMode spawnMode;

    [SwitchBladeInjectOptional] private QueueSegmentVisual injectedQueueSegmentVisual;
    [SwitchBladeInjectOptional] private MMMTile mmmtile;
    [SwitchBladeInject]private CombatEquipmentInstance combatEquipmentInstance;
    [SwitchBladeInject] CombatSystem combatSystem;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        GenerateLogic(false);
    }

    public IQueueSegment RequestQueueSegment() {
        // Because generation is deferred, targets and owners are read when the segment starts
        // rather than when it is requested.
        return new DeferredQueueSegment(DeferredGenerateQueueSegment,
                                        new QueueSegmentInfo(false, true, false, 0), "OnActionSpawnCombatLogic");
    }

    private IQueueSegment DeferredGenerateQueueSegment() {
        return GenerateLogic(true);
    }

    /// <summary>
    /// When generateSegment is false, each instance is enqueued directly and null is returned. When
    /// it is true, the built segment is returned, or null if nothing was produced.
    /// </summary>
    private IQueueSegment GenerateLogic(bool generateSegment) {
        IQueueSegment resultSequence = null;
        List<IQueueSegment> multipleQueues = null;
        if (targetSelectionOverride != null) {
            foreach (CharacterController target in targetSelectionOverride.CurrentValidTargets.Current) {
                
                var newSequence = GenerateOneLogicInstance(target, generateSegment);
                // Only non-null segments count. The list is created on the second segment and
                // seeded with the first, so a single result is returned unwrapped.
                if (newSequence != null) {
                    if(resultSequence == null)
                        resultSequence = newSequence;
                    else {
                        if (multipleQueues == null) {
                            multipleQueues = new List<IQueueSegment> { resultSequence };
                        }
                        multipleQueues.Add(newSequence);
                    }
                }

            }
        } else {
            CharacterController owner = null;
            if (mmmtile != null) {
                owner = mmmtile.characterOwner;
            }
            // Falls back to the active team's current character when there is no tile or the tile
            // has no owner.
            if (owner == null) {
                owner = combatSystem.CombatTurnManager.ActiveTeamFacade.CombatTeam.CurrentCharacterSystem;
            }

            var newSequence = GenerateOneLogicInstance(owner, generateSegment);
            if (newSequence != null) {
                resultSequence = newSequence;
            }
        }

        if (multipleQueues != null) {
            // For example, three targets in concurrent mode run together; in the other mode they
            // run one after another in a new queue.
            if (spawnMode == SpawnMode.SpawnAndRunConcurrentlyAsCombatSequences) {
                return new ConcurrentQueueSegments(multipleQueues, new QueueSegmentInfo());
            } else {
                QueueSystem sequentialQueue = new QueueSystem(false);
                foreach (var queueSegment in multipleQueues) {
                    sequentialQueue.AddQueueSegment(queueSegment);
                }
                return new QueueSystemSegment(sequentialQueue, "combat logic " + gameObject.name, 0);
            }
        } else {
            if (resultSequence != null)
                return resultSequence;
        }
        return null;
    }

    private IQueueSegment GenerateOneLogicInstance(CharacterController owner, bool generateSegment) {
        GameObject combatLogicGO = owner.SpawnCombatLogic(combatEquipmentInstance, queueSegmentVisual, abilitySequenceGO);
        // Spawned logic may come back inactive, so it is activated and placed at this component's
        // position before any sequence uses it.
        if (combatLogicGO.activeSelf == false) {
            combatLogicGO.SetActive(true);
        }
        combatLogicGO.transform.position = gameObject.transform.position;
        // Spawn mode only places the logic and runs nothing.
        if (spawnMode == SpawnMode.Spawn) {
            return null;
        }
        if (generateSegment) {
            var combatSequenceinfo = new CombatSequenceConfig(owner, combatLogicGO, QueueSegmentVisuals, false);
            return owner.characterSystemTargeter.FriendlyTeamFacade.CombatTeam.GenerateCombatSequenceSegment(combatSequenceinfo);
        }
        else {
            owner.characterSystemTargeter.FriendlyTeamFacade.CombatAbilityProcessor.EnqueueCombatLogicSequence(owner, combatLogicGO, QueueSegmentVisuals, false);
        }
        return null;
    }

    enum SpawnMode {
        Spawn,
        SpawnAndRunAsCombatSequences,
        SpawnAndRunConcurrentlyAsCombatSequences
    }
}
