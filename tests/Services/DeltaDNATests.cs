using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Promise;
using DeltaDNA;
using UnityEngine;
using Xunit;
using Zenject;

public class DeltaDNATests : EngineTest
{
    private static DiContainer StartScene(DeltaDNAServiceConfig config = null)
    {
        DiContainer start = new DiContainer();
        if (config != null)
        {
            start.Bind<DeltaDNAServiceConfig>().FromInstance(config);
        }
        start.Bind<IDeltaDNAConfigMapper>().To<RenroRiaDeltaDNAMapper>().AsSingle();
        start.Bind<DeltaDNAService>().AsSingle().NonLazy();
        return start;
    }

    private static Deferred<DDNAUserInformationPayload> LoadSegmentsScene(DiContainer start)
    {
        Deferred<DDNAUserInformationPayload> tags = new Deferred<DDNAUserInformationPayload>();
        DiContainer scene = start.CreateSubContainer();
        scene.Bind<Deferred<DDNAUserInformationPayload>>().FromInstance(tags).WhenInjectedInto<MMMDDNASegmentsInstaller>();
        GameObject context = new GameObject("SceneDDNASegments");
        MMMDDNASegmentsInstaller installer = context.AddComponent<MMMDDNASegmentsInstaller>();
        scene.Inject(installer);
        installer.InstallBindings();
        scene.Resolve<SegmentsResolver>();
        return tags;
    }

    [Fact]
    public void SegmentsResolverResolvesThePayloadWithTheEngagedTags()
    {
        DDNA.Instance.SetEngageResponse(DDNAInformationService.SegmentsDecisionPoint,
            new Dictionary<string, object> { { DDNAInformationService.TagsParameter, new List<object> { "whale", " lapsed " } } });
        DiContainer start = StartScene();

        Deferred<DDNAUserInformationPayload> tags = LoadSegmentsScene(start);

        Assert.True(tags.IsResolved());
        DDNAUserInformationPayload payload = tags.Result;
        Assert.True(payload.DidSuccessfullyResolve);
        Assert.True(payload.HasTag("lapsed"));
        Assert.True(payload.MeetsConditions());
        Assert.True(payload.MeetsConditions(new LiveDataConditional()));
        Assert.True(payload.MeetsConditions(new LiveDataConditional { HasAllTags = new List<string> { "whale", "lapsed" } }));
        Assert.False(payload.MeetsConditions(new LiveDataConditional { HasAllTags = new List<string> { "whale", "new" } }));
        Assert.Equal("userSegments", DDNA.Instance.RequestedEngagements[0].DecisionPoint);
    }

    [Fact]
    public void AUserWithoutSegmentsGetsNoTagsAndTheConfigCanAskForANewUserId()
    {
        string first = StartScene().Resolve<DeltaDNAService>().UserID;
        Assert.False(string.IsNullOrEmpty(first));
        Assert.Equal(first, StartScene().Resolve<DeltaDNAService>().UserID);
        Assert.Equal(first, StartScene(new DeltaDNAServiceConfig()).Resolve<DeltaDNAService>().UserID);

        DiContainer reset = StartScene(new DeltaDNAServiceConfig { ResetUserId = true });
        string second = reset.Resolve<DeltaDNAService>().UserID;
        Assert.NotEqual(first, second);
        Assert.Equal("YOUR_LIVE_ENVIRONMENT_KEY", DDNA.Instance.EnvironmentKey);

        DDNAUserInformationPayload payload = LoadSegmentsScene(reset).Result;
        Assert.True(payload.DidSuccessfullyResolve);
        Assert.Empty(payload.Tags);
        Assert.False(payload.MeetsConditions(new LiveDataConditional { HasAllTags = new List<string> { "whale" } }));
    }
}
