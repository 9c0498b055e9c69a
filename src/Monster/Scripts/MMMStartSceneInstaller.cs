/*
 * Sets up the start-scene services: optional debug launch settings, analytics, localization with a
 * language service, the loading panel and an async load manager. An injected debug launch config
 * can force a new analytics user id and override the language.
 */
using DALRARA.SwitchBlade.AssetBundles;
using DALRARA.SwitchBlade.LocalizationTools;
using UnityEngine;
using Zenject;
using Zenject.SwitchBladeExtras;
using DALRARA.SwitchBlade;

public class MMMStartSceneInstaller : MonoInstaller<MMMStartSceneInstaller>
{
	[SerializeField]
	private LoadingPanel loadingPanel;

	[SwitchBladeInjectOptional]
	private DebugLaunchConfig launchConfig;

	public override void InstallBindings()
	{
		if (launchConfig != null)
		{
			Container.Bind<DebugLaunchConfig>().FromInstance(launchConfig);
			// The debug launch config also acts as the time override.
			Container.Bind<ITimeOverride>().To<DebugLaunchConfig>().FromResolve();
			if (launchConfig.DDNAUserMode == DDNAUserMode.CreateNewId)
			{
				// Only in CreateNewId mode is an analytics config supplied, and that config asks
				// for the user id to be reset.
				Container.Bind<DeltaDNAServiceConfig>().FromInstance(new DeltaDNAServiceConfig()
				{
					ResetUserId = true
				});
			}
		}

		Installer<DALRARA.SwitchBlade.WarpPipe.WarpPipeZenjectInstaller>.Install(Container);
		Container.Bind<IDeltaDNAConfigMapper>().To<RenroRiaDeltaDNAMapper>().AsSingle();
		Container.Bind<DeltaDNAService>().AsSingle().NonLazy();
		Zenject.Installer<ZenjectLocalizationMappingInstaller>.Install(Container);
		// Rebind drops the system language mapper registered by the localization installer just
		// above and substitutes MMMLanguageMapper. This only works because that install has
		// already run.
		Container.Rebind<ISystemLanguageMapper>().To<MMMLanguageMapper>().AsSingle();

		if (launchConfig != null && launchConfig.LanguageOverride.HasValue)
		{
			// The overridden language is passed into the service as a constructor argument.
			Container.Bind<ILanguageService>().To<OverriddenSystemLanguageService>().AsSingle()
				.WithArguments(launchConfig.LanguageOverride.Value);
		}
		else
		{
			Container.Bind<ILanguageService>().To<SystemLanguageService>().AsSingle();
		}

		Container.Bind<LoadingPanel>().FromInstance(loadingPanel);
		// Loading-screen requests receive the serialized loading panel.
		Container.Bind<ILoadingScreen>().To<LoadingPanel>().FromResolve();
		Container.Bind<AsyncLoadManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
	}
}
