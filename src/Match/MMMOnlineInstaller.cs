/*
 * Registers the online services: a constant Cognito configuration, the AWS core bindings, a
 * remote-method gateway pointed at one of three API roots, and code redemption. The endpoint is
 * chosen from the run context, and an optional debug launch config can override that choice.
 */
using DALRARA.SwitchBlade.Scenes;
using DALRARA.SwitchBlade.Util.ReleaseBuildService;
using SwitchBlade.Online;
using SwitchBlade.Online.AWS;
using UnityEngine;
using Zenject;
using DALRARA.SwitchBlade;

public class MMMOnlineInstaller : Installer<MMMOnlineInstaller>
{
	/// <summary>
	/// Supplies a fixed region, a fixed identity pool and one API root for each endpoint. None of
	/// these values are read from outside.
	/// </summary>
	public class OnlineConfigMapper : IAWSCognitoConfigMapper
	{
		public AWSRegion CognitoRegion => AWSRegion.USEast1;

		public string IdentityPoolId => "YOUR_COGNITO_IDENTITY_POOL_ID";

		public string APIGatewayRootURISandbox => "https://api-sandbox.example/mmm";

		public string APIGatewayRootURIStaging =>  "https://api-staging.example/mmm";

		public string APIGatewayRootURIProduction => "https://api.example/mmm";
	}

	private Zenject.IInstantiator instantiator;
	private DebugLaunchConfig debugConfig;
	private IReleaseBuildService releaseBuildService;


	public MMMOnlineInstaller(Zenject.IInstantiator instantiator, [SwitchBladeInjectOptional] DebugLaunchConfig debugConfig, IReleaseBuildService releaseBuildService)
	{
		this.instantiator = instantiator;
		this.debugConfig = debugConfig;
		this.releaseBuildService = releaseBuildService;
	}

	public override void InstallBindings()
	{
		OnlineConfigMapper configMapper = new OnlineConfigMapper();

		Container.Bind<IAWSCognitoConfigMapper>().To<OnlineConfigMapper>().FromInstance(configMapper).AsSingle();

		AWSCoreInstaller.Install(Container);

		// rootUri keeps its sandbox starting value only if the chosen endpoint matches none of the
		// three switch cases.
		OnlineServiceEndPoint onlineEndpoint = OnlineServiceEndPoint.Staging;
		string rootUri = configMapper.APIGatewayRootURISandbox;

		// Editor runs use Sandbox, release builds use Production, and every other build uses
		// Staging. For example, a non-editor development build goes to Staging.
		if (UnityEngine.Application.isEditor)
		{
			onlineEndpoint = OnlineServiceEndPoint.Sandbox;
		}
		else if (releaseBuildService.IsReleaseBuild)
		{
			onlineEndpoint = OnlineServiceEndPoint.Production;
		}
		else
		{
			onlineEndpoint = OnlineServiceEndPoint.Staging;
		}

		// A debug launch config that carries an override takes precedence over the choice above.
		if (debugConfig != null && debugConfig.OnlineServicesEndPointOverride.HasValue)
		{
			onlineEndpoint = debugConfig.OnlineServicesEndPointOverride.Value;
		}

		switch (onlineEndpoint)
		{
			case OnlineServiceEndPoint.Sandbox:
				rootUri = configMapper.APIGatewayRootURISandbox;
				break;
			case OnlineServiceEndPoint.Staging:
				rootUri = configMapper.APIGatewayRootURIStaging;
				break;
			case OnlineServiceEndPoint.Production:
				rootUri = configMapper.APIGatewayRootURIProduction;
				break;
		}

		// The gateway installer receives the same fixed region as the config mapper, together with
		// the chosen root.
		AWSAPIGatewayRemoteMethodInstaller.Install(Container, AWSRegion.USEast1, rootUri);

		Container.Bind<ILocallyUsedCodesProvider>().To<MMMLocallyUsedCodesProvider>().AsSingle();
		// Only CodeRedeem receives the remote method created for "coderedeem" and the string
		// "mmm". The WhenInjectedInto conditions keep these generic bindings from reaching other
		// classes.
		Container.Bind<IRemoteMethod>().FromMethod(c =>
			{
				RemoteMethodFactory remoteMethodFactory = c.Container.Resolve<RemoteMethodFactory>();
				return remoteMethodFactory.Create("coderedeem");
			}).AsSingle().WhenInjectedInto<CodeRedeem>();
		Container.Bind<string>().FromInstance("mmm").AsSingle().WhenInjectedInto<CodeRedeem>();
		Container.Bind<CodeRedeem>().AsSingle();
	}
}
