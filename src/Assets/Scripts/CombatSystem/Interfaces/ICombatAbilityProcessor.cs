/*
 * Queues combat logic with its visuals for a character, optionally as concurrent work, and steps
 * through it with ProcessNextAbility, which returns a promise. Idle, AbilityVisuals and the update
 * event expose the queue's state.
 */
using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

public interface ICombatAbilityProcessor
{
    Lens RequestAutoProcessLens();

    void EnqueueCombatLogicSequence(CharacterController characterSystem, GameObject logic, QueueSegmentVisual visuals, bool concurrent = false);
    IPromise ProcessNextAbility();
        
    // state and visuals
    bool Idle { get; }
    IEnumerable<QueueSegmentVisualInstance> AbilityVisuals { get; }

    event Action AbilityProcessorUpdated;
}
