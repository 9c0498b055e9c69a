/*
 * Shared map-node assets: locked and unvisited effect prefabs, podium materials for unvisited and
 * exhausted nodes, and hex unlock, select and deselect sounds.
 */
using UnityEngine;

public interface INodeResourcesCommon
{
    GameObject PrefabNodeLocked { get; }
    GameObject PrefabUnvisitedHexEffects { get; }

    Material MaterialPodiumUnvisited { get; }
    Material MaterialPodiumExhausted { get; }
    
    AudioClip SoundEffectHexUnlocked { get; }
    AudioClip SoundEffectHexSelected { get; }
    AudioClip SoundEffectHexDeselected { get; }
}
