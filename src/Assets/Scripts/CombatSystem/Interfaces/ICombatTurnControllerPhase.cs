using System;

/// <summary>
/// ICombatTurnControllerPhase models a Phase in the overall ICombatTurnController. The ICombatTurnControllerPhase
/// represents a discrete set of actions that will be completed before the next ICombatTurnControllerPhase is started.
/// ICombatTurnControllerPhases are UPDATED BY those by the ICombatTurnController they belong to.
/// </summary>
public interface ICombatTurnControllerPhase
{
    /// <summary>
    /// Back reference to the owning controller. OnPhaseBegin passes the phase itself, so one
    /// handler can serve several phases.
    /// </summary>
    ICombatTurnController CombatTurnController { get; }
    
    /// <summary>
    /// Describes the type of TurnControllerPhase. This is used as a hint by chained TurnControllerPhases to determine
    /// how, if, and when to progress forward on the executing TurnControllerPhase.
    /// </summary>
    TurnPhaseType Type { get; }

    /// <summary>
    /// Broadcasted when this TurnControllerPhase officially executes at the outset of it running on an IQueueSystem
    /// </summary>
    event Action<ICombatTurnControllerPhase> OnPhaseBegin;

    /// <summary>
    /// Segments are added through this method, because the IQueueSystem exposed below has no add
    /// member.
    /// </summary>
    void AddSegmentToQueueSystem(IQueueSegment queueSegment);

    IQueueSystem QueueSystem { get; }
}
