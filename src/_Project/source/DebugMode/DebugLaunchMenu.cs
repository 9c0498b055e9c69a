/*
 * Gathers settings from whichever debug selector components were injected into a DebugLaunchConfig
 * and resolves a promise with it. It then loads SceneStart and binds that config for
 * MMMStartSceneInstaller only. Launch and More differ only in the RequestedMoreOptions flag.
 */
using System;

using DALRARA.SwitchBlade.AssetBundles;
using DALRARA.SwitchBlade.Util.Promise;

using SwitchBlade.Online;

using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using DALRARA.SwitchBlade;

public class DebugLaunchMenu : MonoBehaviour
{
	[SwitchBladeInjectOptional]
	private DebugSelectJsonSource jsonSource;

	[SwitchBladeInjectOptional]
	private DebugSelectAssetBundleSource bundleSource;

	[SwitchBladeInjectOptional]
	private DebugSelectLanguage languageSource;

	[SwitchBladeInjectOptional]
	private DebugSelectDDNASource ddnaSource;

	[SwitchBladeInjectOptional]
	private DebugSelectOnlineServiceEndPoint onlineServiceEndPoint;

	[SwitchBladeInjectOptional]
	private DebugConfigureSaveProfile saveProfileSource;

	[SwitchBladeInjectOptional]
	private DebugConfigureDDNAUser ddnaUser;

	[SwitchBladeInjectOptional]
	private DebugOverrideCurrentTime timeOverride;

	[SwitchBladeInject]
	private ZenjectSceneLoader sceneLoader;

	/// <summary>
	/// Stays pending until the first Launch or More call. After that both buttons do nothing, so
	/// building the config and loading the scene happen once.
	/// </summary>
	private Deferred<DebugLaunchConfig> launchDeferred = new Deferred<DebugLaunchConfig>();

	public IPromise<DebugLaunchConfig> LaunchPromise
	{
		get
		{
			return launchDeferred;
		}
	}

	public void More()
	{
		TryResolve(true);
	}

	public void Launch()
	{
		TryResolve();
	}

	private void TryResolve(bool moreOptions = false)
	{
		if (launchDeferred.IsPending())
		{
			var result = new DebugLaunchConfig();

			// Each selector is optional. When one is absent, its setting keeps the
			// DebugLaunchConfig default, which is null for the nullable fields.
			if (jsonSource != null)
			{
				result.JsonBundleModeOverride = jsonSource.BundleMode;
			}

			if (bundleSource != null)
			{
				result.ServiceModeOverride = bundleSource.BundleMode;
			}

			if (languageSource != null)
			{
				result.LanguageOverride = languageSource.LanguageOverride;
			}

			if (ddnaSource != null)
			{
				result.DDNASourceOverride = ddnaSource.SourceOverride;
			}

			if (onlineServiceEndPoint != null)
			{
				result.OnlineServicesEndPointOverride = onlineServiceEndPoint.EndPoint;
			}

			if (saveProfileSource != null)
			{
				result.SaveProfileOption = saveProfileSource.Mode;
			}

			if (ddnaUser != null)
			{
				result.DDNAUserMode = ddnaUser.Mode;
			}

			if (timeOverride != null)
			{
				result.TimeOverride = timeOverride.TimeOverride;				
			}

			result.RequestedMoreOptions = moreOptions;

			launchDeferred.Resolve(result);

			// The binding callback reads launchDeferred.Result, which the Resolve call above has
			// already set.
			sceneLoader.LoadSceneAsync("SceneStart", LoadSceneMode.Single, container =>
			{
				container.Bind<DebugLaunchConfig>().FromInstance(launchDeferred.Result).WhenInjectedInto(typeof(MMMStartSceneInstaller));
			});
		}
	}
}
