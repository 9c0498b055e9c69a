using System.Reflection;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.TweenActions;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class TweenAndUtilityTests : EngineTest
{
    private class Responder : IOnWillRenderResponder
    {
        public int Calls;

        public void OnWillRender()
        {
            Calls++;
        }
    }

    [Fact]
    public void DescriptionManagerHandsOutObservablesBeforeAndAfterTheyAreRegistered()
    {
        DescriptionManager manager = new DescriptionManager();
        IDescriptionProvider provider = manager;
        IObservable<int> health = provider.GetObservable<int>("health");
        int value;
        Assert.False(health.TryGetCurrentValue(out value));

        ObservableStruct<int> source = new ObservableStruct<int>(10);
        manager.RegisterObservable<int>(source, "health");
        source.UpdateValue(7);
        Assert.True(health.TryGetCurrentValue(out value));
        Assert.Equal(7, value);
        Assert.False(provider.GetObservable<int>().TryGetCurrentValue(out value));
        Assert.Throws<System.Exception>(() => manager.RegisterObservable<int>(new ObservableStruct<int>(1), "health"));
    }

    [Fact]
    public void OnWillRenderDispatcherReachesItsResponder()
    {
        OnWillRenderDispatcher dispatcher = new GameObject("Rendered").AddComponent<OnWillRenderDispatcher>();
        MethodInfo engineCallback = typeof(OnWillRenderDispatcher).GetMethod("OnWillRenderObject", BindingFlags.Instance | BindingFlags.NonPublic);
        engineCallback.Invoke(dispatcher, null);
        Responder responder = new Responder();
        dispatcher.Responder = responder;
        engineCallback.Invoke(dispatcher, null);
        Assert.Equal(1, responder.Calls);
    }

    [Fact]
    public void AdvanceZoneIndicatorFadesInOverItsFadeTime()
    {
        GameObject go = new GameObject("Indicator");
        CanvasGroup group = go.AddComponent<CanvasGroup>();
        MMMWorldMapAdvanceZoneIndicator indicator = go.AddComponent<MMMWorldMapAdvanceZoneIndicator>();
        Set(indicator, "canvasGroup", group);
        Engine.Step();
        Assert.Equal(0f, group.alpha);

        indicator.SetVisible(true);
        Engine.Run(3);
        Assert.Equal(0.5f, group.alpha, 3);
        Engine.RunFor(0.2f);
        Assert.Equal(1f, group.alpha);
        Assert.Null(go.GetComponent<JTween>());
        Assert.True(indicator.IsVisible);
    }

    [Fact]
    public void AdvanceZoneArrowPopsBackToItsScaleWhenFullyActivated()
    {
        MMMWorldMapAdvanceZoneArrow arrow = new GameObject("Arrow").AddComponent<MMMWorldMapAdvanceZoneArrow>();
        Placeholders.Fill(arrow);
        Engine.Step();

        arrow.SetActivationPercent(1f);
        Assert.Equal(1.5f, arrow.transform.localScale.x);
        Engine.Run(3);
        Assert.Equal(1.5f - 0.5f * 0.125f, arrow.transform.localScale.x, 3);
        Engine.RunFor(0.2f);
        Assert.Equal(Vector3.one, arrow.transform.localScale);
        Assert.Null(arrow.GetComponent<JTween>());
    }

    [Fact]
    public void CharacterSpineTestEquipsTheSpriteAsAnAttachmentOnItsSlot()
    {
        SkeletonDataAsset data = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        data.slots.Add("body");
        data.slots.Add("hand");
        GameObject go = new GameObject("Character");
        SkeletonAnimation skeleton = go.AddComponent<SkeletonAnimation>();
        skeleton.skeletonDataAsset = data;
        skeleton.Initialize(true);
        CharacterSpineTest test = go.AddComponent<CharacterSpineTest>();
        test.weapon = Sprite.Create(new Texture2D(200, 100), new Rect(0f, 0f, 200f, 100f), Vector2.zero);
        test.weaponSlot = "hand";
        Engine.Step();

        Spine.RegionAttachment sword = (Spine.RegionAttachment)skeleton.Skeleton.FindSlot("hand").Attachment;
        Assert.Equal(1.5f, sword.ScaleX);
        Assert.Equal(1.5f, sword.Offset[4]);
        Assert.Null(skeleton.Skeleton.FindSlot("body").Attachment);
    }
}
