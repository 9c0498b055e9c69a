using DALRARA.SwitchBlade;
using Zenject;
using UnityEngine;
using UnityEngine.EventSystems;

//MMM: Intended to load eventsystem prefab as soon as scene loads
public class MMMEventSystemInstaller : MonoInstaller<MMMEventSystemInstaller>
{
	public override void InstallBindings()
	{
		// Delegates to the plain Installer so the same binding can be installed into other
		// containers without a MonoBehaviour.
		MMMEventSystemDataInstaller.Install(Container);
	}
}

//MMM: Does the actual binding of current shared EventSystem instance
public class MMMEventSystemDataInstaller : Installer<MMMEventSystemDataInstaller>
{
	public override void InstallBindings()
	{
		//MMM: We want to keep a single event system as there wasnt any scene where i needed more than 1
		Container.Bind<EventSystem>().FromComponentInNewPrefabResource("Prefabs/EventSystem").AsSingle().NonLazy();
	}
}
