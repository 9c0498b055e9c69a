/*
 * Installs the live-ops payload collector with three manifest URLs, three content URLs and a
 * one-entry string dictionary. It then eagerly builds a LiveOpsResolver around the injected
 * download deferred.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.AssetBundles;
using DALRARA.SwitchBlade.Util.Promise;
using Zenject;

public class MMMLiveOpsInstaller : MonoInstaller<MMMLiveOpsInstaller>
{
	[SwitchBladeInjectOptional]
	private DebugLaunchConfig debugLaunchConfig;

	[SwitchBladeInject]
	private Deferred<LiveOpsDownloadResult> payloadDeferred;

	public override void InstallBindings()
	{
		// Both overrides stay null unless the optional debug launch config was injected, in which
		// case its bundle-mode and service-mode values are passed on.
		LiveOpsManifestSource? localBundlesOverride = null;
		AssetBundleSource? serviceModeOverride = null;
		if (debugLaunchConfig != null)
		{
			localBundlesOverride = debugLaunchConfig.JsonBundleModeOverride;
			serviceModeOverride = debugLaunchConfig.ServiceModeOverride;
		}

		//MMM: This is the key binding which enables downloading of liveops bundles
		StandardPayloadCollectorInstaller.Install(
			Container,
			new StandardPayloadCollectorConfig(
				"https://api-snd.studio.example/manifest/mmm",
				"https://api-stg.studio.example/manifest/mmm",
				"https://api.studio.example/manifest/mmm",
				"https://mmm-cdn-snd.studio.example/",
				"https://mmm-cdn-stg.studio.example/",
				"https://mmm-cdn.studio.example/",
				new Dictionary<string, string>() { { "mmm-legitimate-request", "1" } },
				localBundlesOverride,
				serviceModeOverride,
				null
			)
		);

		// NonLazy creates the resolver as soon as the container is built.
		Container.Bind<LiveOpsResolver>().AsSingle().WithArguments(payloadDeferred).NonLazy();
	}
}
