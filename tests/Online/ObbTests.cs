using DALRARA.SwitchBlade.OBBDownloader;
using UnityEngine;
using Xunit;

public class ObbTests : EngineTest
{
    private static GooglePlayOBBDownloadService StartService()
    {
        var service = new GameObject("SceneStart").AddComponent<GooglePlayOBBDownloadService>();
        service.Init(new MMMGooglePlayApiKeySource());
        return service;
    }

    [Fact]
    public void DesktopPlayerResolvesAtOnce()
    {
        var promise = StartService().EstablishOBB();
        Assert.True(promise.IsResolved());
    }

    [Fact]
    public void AndroidWithoutExpansionFileIsRefusedByLicensing()
    {
        Application.platform = RuntimePlatform.Android;
        var promise = StartService().EstablishOBB();
        Engine.Run(3);
        Assert.True(promise.IsRejected());
        Assert.Contains("licensing refused", promise.Error.Message);
    }
}
