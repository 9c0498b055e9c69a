using System;
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

public class RewardVideoModalDefeat : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject] private MMMWaterfallAdManager mmmAdManager;

    public event Action<bool> OnDecision = (watch) => { };

    public void Decide(bool watch)
    {
        Initialize();
        if (!watch)
        {
            Close(false);
            return;
        }
        mmmAdManager.DisplayPlacement(AdPlacement.battle_end_lose_rewarded_video)
            .Done(info => Close(true))
            .Fail(e => Close(false));
    }

    private void Close(bool revived)
    {
        OnDecision(revived);
        Destroy(gameObject);
    }

    public class Factory
    {
        [SwitchBladeInject] private IInstantiator instantiator;

        public RewardVideoModalDefeat Create()
        {
            return instantiator.InstantiatePrefabResourceForComponent<RewardVideoModalDefeat>("Prefabs/UI/RewardVideoModalDefeat");
        }
    }
}
