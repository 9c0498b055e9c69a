/*
 * When dispatched, instantiates the prefab through Zenject's IInstantiator so it receives
 * container injection, then places it at this object's world position.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

public class OnActionSpawnGameObject : SwitchBladeInitializableBehaviour, IActionResponder {

    [SerializeField]
    GameObject gameObjectToSpawn;

    [SwitchBladeInject]
    IInstantiator instantiator;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        var newEff = this.instantiator.InstantiatePrefab(gameObjectToSpawn);
        newEff.transform.position = this.gameObject.transform.position;
    }
}
