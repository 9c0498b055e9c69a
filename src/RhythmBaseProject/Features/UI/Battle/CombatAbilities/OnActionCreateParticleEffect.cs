using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionCreateParticleEffect : SwitchBladeInitializableBehaviour, IActionResponder
{
    public ParticleEffectScriptable Profile;

    [SwitchBladeInject]
    ParticleEffectLibrary library;

    List<ParticleEffect> created = new List<ParticleEffect>();

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        Initialize();
        if (Profile == null)
        {
            return;
        }
        created.RemoveAll(o => o == null);
        created.Add(library.GetFactoryForProfile(Profile).Create(transform, 0, gameObject.layer));
    }

    public void Clear()
    {
        foreach (ParticleEffect effect in created)
        {
            if (effect != null)
            {
                Destroy(effect.gameObject);
            }
        }
        created.Clear();
    }
}
