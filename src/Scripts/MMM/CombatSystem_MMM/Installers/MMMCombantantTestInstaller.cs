/*
 * Binds one shared, unkeyed QueueSystem for a test combatant's container.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

public class MMMCombantantTestInstaller : MonoInstaller<MMMCombantantTestInstaller>
{
	public override void InstallBindings()
	{
		Container.Bind<QueueSystem>().To<QueueSystem>().AsSingle();
	}
}
