/*
 * Keeps one instantiated copy of each logic prefab under this transform, keyed by the prefab's
 * instance ID. Each call builds a fresh queue segment from that copy.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

public class CharacterLogicCache : MonoBehaviour
{
    Dictionary<int, GameObject> cachedLogic = new Dictionary<int, GameObject>();
    [SwitchBladeInject] QueueSegmentHelper queueSegmentHelper;
    [SwitchBladeInject] IInstantiator instantiator;

    public IQueueSegment ProcessLogic(GameObject gameObject, int priority = 0)
    {
        int id = gameObject.GetInstanceID();
        GameObject logicGameObject;
        // Later calls with the same prefab reuse the cached copy instead of instantiating again,
        // so every segment built from that prefab gets the same object.
        if (cachedLogic.ContainsKey(id))
        {
            logicGameObject = cachedLogic[id];
        }
        else
        {
            logicGameObject = instantiator.InstantiatePrefab(gameObject, transform);
            logicGameObject.name = gameObject.name;
            cachedLogic[id] = logicGameObject;
        }
        var behaviourVariable = queueSegmentHelper.CreateQueueSegmentFromGameObject(logicGameObject, priority);
        return behaviourVariable;
    }
}
