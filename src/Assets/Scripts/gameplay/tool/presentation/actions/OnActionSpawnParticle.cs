/*
 * When dispatched, gets the factory for the configured profile from the injected particle library,
 * creates an effect on the layer named by layerName, and moves it to this object's world position.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

public class OnActionSpawnParticle : SwitchBladeInitializableBehaviour, IActionResponder
{
    [SerializeField]
    ParticleEffectScriptable profile;

    [SwitchBladeInject]
    IInstantiator instantiator;

    [SwitchBladeInject]
    ParticleEffectLibrary library;

    [SerializeField]
    string layerName;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        var newEffect = library.GetFactoryForProfile(this.profile).Create(null, 0, LayerMask.NameToLayer(this.layerName));
        newEffect.transform.position = this.gameObject.transform.position;
    }
}
