/*
 * Binds the tutorial services as singletons: a phase generator taken from a new instance of the
 * assigned prefab, a requirement factory, and a tracker that is created eagerly on a new
 * GameObject of its own.
 */
using UnityEngine;
using Zenject;

[CreateAssetMenu(menuName= "Installers/Tutorial Installer")]
public class MMMTutorialInstaller : ScriptableObjectInstaller<MMMTutorialInstaller>
{
	public TutorialPhasesDescriptor tutorialPhases;

	public override void InstallBindings()
	{
		Container.Bind<ITutorialPhaseGenerator>().FromComponentInNewPrefab(tutorialPhases).AsSingle();

		Container.Bind<TutorialRequirementFactory>().AsSingle();

		Container.Bind<TutorialTracker>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
	}
}
