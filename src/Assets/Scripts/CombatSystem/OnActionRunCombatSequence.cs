/*
 * Ties an ability's logic GameObject to the combat queue in two ways. As an action responder, it
 * hands the optional owner, the logic object, the optional visual and the concurrency flag to the
 * combat ability processor to enqueue. As a queue segment creator, it builds a segment from the
 * same logic object at the configured priority.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionRunCombatSequence : MonoBehaviour, IActionResponder, IQueueSegmentCreator {

    [SwitchBladeInjectOptional]
    CharacterController characterOwner;
    [SwitchBladeInject]
    ICombatAbilityProcessor combatAbilityProcessor;
    [SwitchBladeInject]
    QueueSegmentHelper segmentHelper;

    [SerializeField]
    GameObject abilityLogic;
    [SerializeField]
    bool runItemsConcurrently;
    [SerializeField]
    int priority;

    [SwitchBladeInjectOptional]
    QueueSegmentVisual visual;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        this.combatAbilityProcessor.EnqueueCombatLogicSequence(this.characterOwner, this.abilityLogic, this.visual, this.runItemsConcurrently);
    }

    public IQueueSegment RequestQueueSegment() {
        // runItemsConcurrently picks the concurrent segment builder; otherwise a single sequential
        // segment is built.
        if (this.runItemsConcurrently) {
            return segmentHelper.CreateConcurrentQueueSegmentsFromGameObject(this.abilityLogic, this.priority);
        }
        else {
            return segmentHelper.CreateQueueSegmentFromGameObject(this.abilityLogic, this.priority);
        }

    }
}
