using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

/// <summary>
/// Bindings scoped to one character's container.
/// </summary>
public class MMMCharacterInstaller : MonoInstaller<MMMCharacterInstaller>
{
	public CharacterController characterSystem;
	public AttackRhythmSystem attackRhythmSystem;

	[SerializeField]
	private MayhemSystemSettings mayhemSystemSettings;

    [SwitchBladeInject]
    private TeamType teamType;

	//MMM: Every character receives his own instance of this class which is used via injection
	public override void InstallBindings()
	{
		Container.Bind<CharacterHitEffects.Factory>().AsSingle();

		Container.Bind<CharacterController>().FromInstance(characterSystem);
		// FromResolve returns the CharacterController bound above rather than creating another.
		Container.Bind<ICharacterSystemInfo>().To<CharacterController>().FromResolve();

		Container.Bind<AttackRhythmSystem>().FromInstance(attackRhythmSystem);

		bool shouldCallUpdate = true;
		// The character queue updates itself. The team queue is bound with shouldCallUpdate false.
		Container.Bind<QueueSystem>().WithId("character").To<QueueSystem>().AsSingle().WithArguments(shouldCallUpdate);
        // Resolving the interface yields the same "character" queue instance.
        Container.Bind<IQueueSystem>().WithId("character").To<QueueSystem>().FromResolve();

		// NonLazy creates the blackboard when the container is built, not on first request.
		Container.Bind<BlackBoard>().To<BlackBoard>().AsSingle().NonLazy();

		Container.Bind<CharacterLogicCache>().To<CharacterLogicCache>().FromNewComponentOnNewGameObject().UnderTransform(transform).AsSingle();

		Container.Bind<CharacterSpeedSystem>().To<CharacterSpeedSystem>().FromNewComponentOnNewGameObject().UnderTransform(transform).AsSingle().NonLazy();

		Container.Bind<IRhythmSystemInformationProvider>().To<AttackRhythmSystem>().FromInstance(attackRhythmSystem).NonLazy();

		//MMM: CharacterSpine.cs reside within another GameObject CharacterAnimation, but the object we are creating it in is CharacterModel which
		//is in a nested hierarchy. We cant use FromNewComponentInNewPrefab because the model is already loaded in the scene. 
		Container.Bind<CharacterSpineAnimation>().To<CharacterSpineAnimation>().FromComponentInHierarchy();

		Container.Bind<SpineGhostController>().To<SpineGhostController>().FromNewComponentOnNewGameObject().UnderTransform(transform).AsSingle();
	}
}
