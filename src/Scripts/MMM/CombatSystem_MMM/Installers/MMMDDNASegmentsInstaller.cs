/*
 * Creates a DDNAInformationService on a new GameObject. It also eagerly builds a SegmentsResolver,
 * which settles the injected payload deferred with that service's result.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using DALRARA.SwitchBlade.AssetBundles;
using Zenject;

public class MMMDDNASegmentsInstaller : MonoInstaller<MMMDDNASegmentsInstaller>
{

	[SwitchBladeInject]
	private Deferred<DDNAUserInformationPayload> payloadDeferred;

	public override void InstallBindings()
	{
		Container.Bind<DDNAInformationService>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind<SegmentsResolver>().AsSingle().WithArguments(payloadDeferred).NonLazy();
	}
}
