using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

[CreateAssetMenu(menuName = "Particle Effect")]
public class ParticleEffectScriptable : ScriptableObject
{
    public ParticleEffect Prefab;
    public float Lifetime = 1f;
}

public class ParticleEffect : MonoBehaviour
{
    private float remaining;

    public void Play(float lifetime, int sortingOrder, int layer)
    {
        remaining = lifetime;
        gameObject.layer = layer;
        foreach (var renderer in GetComponentsInChildren<Renderer>(true))
        {
            renderer.sortingOrder = sortingOrder;
        }
    }

    private void Update()
    {
        remaining -= Time.deltaTime;
        if (remaining <= 0f)
        {
            Destroy(gameObject);
        }
    }
}

public class ParticleEffectLibrary : MonoBehaviour
{
    [SwitchBladeInject]
    private IInstantiator instantiator;

    private Dictionary<ParticleEffectScriptable, EffectFactory> factories = new Dictionary<ParticleEffectScriptable, EffectFactory>();

    public EffectFactory GetFactoryForProfile(ParticleEffectScriptable profile)
    {
        EffectFactory factory;
        if (!factories.TryGetValue(profile, out factory))
        {
            factory = new EffectFactory(instantiator, profile);
            factories.Add(profile, factory);
        }
        return factory;
    }

    public class EffectFactory
    {
        private IInstantiator instantiator;
        private ParticleEffectScriptable profile;

        public EffectFactory(IInstantiator instantiator, ParticleEffectScriptable profile)
        {
            this.instantiator = instantiator;
            this.profile = profile;
        }

        public ParticleEffect Create(Transform parent, int sortingOrder, int layer)
        {
            var effect = instantiator.InstantiatePrefabForComponent<ParticleEffect>(profile.Prefab.gameObject, parent);
            effect.Play(profile.Lifetime, sortingOrder, layer);
            return effect;
        }
    }
}
