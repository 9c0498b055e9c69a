using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using Spine.Unity;
using UnityEngine;
using Xunit;
using Zenject;

public class CharacterAnimationTests : EngineTest
{
    static SkeletonAnimation Skeleton()
    {
        var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        asset.animations.Add(new SkeletonDataAsset.AnimationInfo { name = "Idle", duration = 2f });
        asset.animations.Add(new SkeletonDataAsset.AnimationInfo { name = "AttackIn1", duration = 0.5f });
        var skeleton = new GameObject("Character").AddComponent<SkeletonAnimation>();
        skeleton.skeletonDataAsset = asset;
        skeleton.Initialize(true);
        return skeleton;
    }

    [Fact]
    public void AnimationLensFollowsItsTrackUntilReplaced()
    {
        var skeleton = Skeleton();
        var speed = new ObservableStruct<float>(1f);
        var lens = new SpineAnimationLens("AttackIn1", 1, speed);
        var log = new List<string>();
        lens.OnAnimationStarted += () => log.Add("start@" + Time.frameCount);
        lens.OnAnimationLoopCompleted += () => log.Add("complete@" + Time.frameCount);
        lens.OnAnimationEnded += () => log.Add("end");
        lens.SetTrackEntry(skeleton.state.SetAnimation(0, lens.AnimationName, false));

        Engine.Run(20);
        Assert.Equal(new[] { "start@1", "complete@15" }, log);

        speed.UpdateValue(2f);
        var replaced = skeleton.state.SetAnimation(0, "Idle", true);
        Assert.Equal(new[] { "start@1", "complete@15", "end" }, log);
        Spine.TrackEntry entry;
        Assert.False(lens.GetTrackEntry(out entry));

        var loops = 0;
        replaced.Complete += t => loops++;
        Engine.RunFor(4.1f);
        Assert.Equal(2, loops);
    }

    [Fact]
    public void HitEffectPlaysOnceAndRemovesItself()
    {
        var container = new DiContainer();
        container.Bind<CharacterHitEffects.Factory>().AsSingle();
        var effect = container.Resolve<CharacterHitEffects.Factory>().Create(2f);
        Assert.True(effect != null);

        Engine.RunFor(0.4f);
        Assert.True(effect != null);
        Engine.RunFor(0.2f);
        Assert.True(effect == null);
    }
}
