/*
 * Assets for grind encounter nodes: a podium material and sounds for medallions, beaten encounters
 * and available chests.
 */
using UnityEngine;

public interface INodeResourcesEncounter
{
    Material MaterialPodiumGrind { get; }

    AudioClip SoundEffectGrindMedallionSpawned { get; }
    AudioClip SoundEffectGrindEncounterBeaten { get; }
    AudioClip SoundEffectGrindMedallionHitUI { get; }

    AudioClip SoundEffectGrindChestAvailable { get; }
}
