using System.Collections.Generic;
using DALRARA.SwitchBlade.GoogleAnalytics;
using DALRARA.SwitchBlade.WarpPipe;
using UnityEngine;
using Xunit;
using Zenject;

public class GoogleAnalyticsTests : EngineTest
{
    private class TrackingCode : IGoogleAnalyticsTrackingCodeMapper
    {
        public string ProductName { get { return "RenroRia"; } }
        public string GATrackingCode { get { return "UA-0000-1"; } }
    }

    [Fact]
    public void ScreensAndEventsAreSentAsHitsWithTheProductAndVersion()
    {
        Application.version = "1.4.0";
        DiContainer container = new DiContainer();
        WarpPipeZenjectInstaller.Install(container);
        container.Bind<IGoogleAnalyticsTrackingCodeMapper>().To<TrackingCode>().AsSingle();
        StandardGoogleAnalyticsZenjectInstaller.Install(container);
        GoogleAnalyticsService service = container.Resolve<GoogleAnalyticsService>();

        service.LogScreen("SceneMenu");
        service.LogEvent("shop", "purchase", "gems_small", 5, new Dictionary<int, string> { { 2, "tutorial" } });
        service.LogEvent("shop", "open");

        List<Dictionary<string, string>> hits = service.GetComponentInChildren<Analytics>().gua.SentHits;
        Assert.Equal(3, hits.Count);
        Assert.Equal("screenview", hits[0]["t"]);
        Assert.Equal("SceneMenu", hits[0]["cd"]);
        Assert.Equal("UA-0000-1", hits[0]["tid"]);
        Assert.Equal("RenroRia", hits[1]["an"]);
        Assert.Equal("1.4.0", hits[1]["av"]);
        Assert.Equal("event", hits[1]["t"]);
        Assert.Equal("purchase", hits[1]["ea"]);
        Assert.Equal("gems_small", hits[1]["el"]);
        Assert.Equal("5", hits[1]["ev"]);
        Assert.Equal("tutorial", hits[1]["cd2"]);
        Assert.False(hits[2].ContainsKey("el") || hits[2].ContainsKey("ev"));
        Application.version = "1.0.0";
    }
}
