using System;
using System.IO;
using DALRARA.SwitchBlade.AssetBundles;
using DALRARA.SwitchBlade.LocalizationTools;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.WarpPipe;
using UnityEngine;
using Xunit;
using Zenject;

public class LiveOpsTests : EngineTest
{
    private const string ManifestUrl = "https://api-stg.studio.example/manifest/mmm";
    private const string CdnUrl = "https://mmm-cdn-stg.studio.example/";

    public LiveOpsTests()
    {
        WWW.ClearMappedFolders();
        WWW.MapFolder(CdnUrl, Path.Combine(Application.streamingAssetsPath, "LiveOpsCDN"));
    }

    public override void Dispose()
    {
        WWW.ClearMappedFolders();
        base.Dispose();
    }

    private Deferred<LiveOpsDownloadResult> Resolve(DebugLaunchConfig config)
    {
        var container = new DiContainer();
        WarpPipeZenjectInstaller.Install(container);
        Installer<ZenjectLocalizationMappingInstaller>.Install(container);
        container.Bind<ILanguageService>().To<SystemLanguageService>().AsSingle();
        container.Bind<DebugLaunchConfig>().FromInstance(config);
        container.Bind<ITimeOverride>().To<DebugLaunchConfig>().FromResolve();
        var deferred = new Deferred<LiveOpsDownloadResult>();
        container.Bind<Deferred<LiveOpsDownloadResult>>().FromInstance(deferred).WhenInjectedInto<MMMLiveOpsInstaller>();
        var installer = new GameObject("SceneLiveOps").AddComponent<MMMLiveOpsInstaller>();
        container.Inject(installer);
        installer.InstallBindings();
        container.Resolve<LiveOpsResolver>();
        Engine.RunUntil(() => !deferred.IsPending(), 60);
        return deferred;
    }

    private void ServeManifest(string json)
    {
        string folder = Path.Combine(DataPath, "manifest");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "mmm"), json);
        WWW.MapFolder("https://api-stg.studio.example/manifest/", folder);
    }

    private static DebugLaunchConfig Remote(DateTime? time = null)
    {
        return new DebugLaunchConfig
        {
            JsonBundleModeOverride = LiveOpsManifestSource.Staging,
            ServiceModeOverride = AssetBundleSource.Staging,
            TimeOverride = time
        };
    }

    [Fact]
    public void LocalManifestResolvesWithItsCountryAndItsEventActiveToday()
    {
        var deferred = Resolve(new DebugLaunchConfig { JsonBundleModeOverride = LiveOpsManifestSource.Local, ServiceModeOverride = AssetBundleSource.Staging });
        Assert.True(deferred.IsResolved(), deferred.Error?.Message);
        Assert.Equal("US", deferred.Result.GeographicLocation.CountryCode);
        Assert.True(deferred.Result.MeetsMinimumVersion.MeetsMinimumVersion);
        Assert.Single(deferred.Result.PayloadCollection.OrderedPayloads);
    }

    [Fact]
    public void RemoteManifestLoadsThePayloadInsideItsDateWindowFromTheCdn()
    {
        ServeManifest(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "liveops.json")));
        var deferred = Resolve(Remote(new DateTime(2017, 7, 1, 0, 0, 0, DateTimeKind.Utc)));
        Assert.True(deferred.IsResolved(), deferred.Error?.Message);
        var payload = deferred.Result.PayloadCollection.OrderedPayloads[0];
        Assert.True(payload.MainBundle.Contains("summer_event_banner"));
        Assert.True(payload.LocalizationBundle.Contains("summer_event_strings"));
        Assert.Contains("double coins", payload.MainBundle.Load<TextAsset>("summer_event_banner").text);

        var late = Resolve(Remote(new DateTime(2099, 9, 2, 0, 0, 0, DateTimeKind.Utc)));
        Assert.Empty(late.Result.PayloadCollection.OrderedPayloads);
    }

    [Fact]
    public void MinimumVersionGateAndMissingSourcesAreReported()
    {
        ServeManifest("{\"minVersion\": \"99.0\", \"countryCode\": \"GB\", \"payloads\": []}");
        var gated = Resolve(Remote());
        Assert.False(gated.Result.MeetsMinimumVersion.MeetsMinimumVersion);
        Assert.Equal("GB", gated.Result.GeographicLocation.CountryCode);

        ServeManifest("{\"payloads\": [{\"id\": \"WinterEvent\"}]}");
        var missingBundle = Resolve(Remote());
        Assert.True(missingBundle.IsRejected());

        WWW.ClearMappedFolders();
        var offline = Resolve(Remote());
        Assert.True(offline.IsRejected());
        Assert.Contains("No network", offline.Error.Message);
    }
}
