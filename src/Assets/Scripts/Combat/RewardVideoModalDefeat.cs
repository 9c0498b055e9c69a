using System;
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

public class RewardVideoModalDefeat : SwitchBladeInitializableBehaviour
{
    public event Action<bool> OnDecision = (watch) => { };

    public void Decide(bool watch)
    {
        OnDecision(watch);
        Destroy(gameObject);
    }

    public class Factory
    {
        [SwitchBladeInject] private IInstantiator instantiator;

        public RewardVideoModalDefeat Create()
        {
            return instantiator.InstantiateComponentOnNewGameObject<RewardVideoModalDefeat>();
        }
    }
}
