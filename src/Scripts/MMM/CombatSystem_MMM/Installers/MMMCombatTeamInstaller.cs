/*
 * Builds the dependency container for one combat team. Construct receives the team type and
 * direction, and InstallBindings registers the team's shared systems, a turn controller chosen by
 * team type, and a queue keyed "team". CombatTeamFactory creates a team by opening a child
 * container and binding type and direction there. It then instantiates the team prefab from
 * resources, sets up its CombatTeam from the encounter data, and returns the prefab's TeamFacade.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

public class MMMCombatTeamInstaller : MonoInstaller<MMMCombatTeamInstaller>
{
	private const string CombatTeamPrefabLocation = "Prefabs/CombatSystem/CombatTeam"; 

    private TeamType teamType;

    private Direction direction;

	[SerializeField]
	private CombatTeam CombatTeam;

	[SerializeField]
	private MayhemSystemSettings mayhemSystemSettings;

	[SerializeField]
	private CharacterTurnControllerSettings playerTurnControlSettings;

	[SerializeField]
	private TeamFacade teamFacade;
	public TeamFacade TeamFacade { get { return teamFacade; } }

	/// <summary>
	/// Stores the values that InstallBindings rebinds into the team's container.
	/// </summary>
	[Inject]
	public void Construct(TeamType teamType, Direction direction)
	{
		this.teamType = teamType;
		this.direction = direction;
	}

	//MMM: Every combat team receives a instance of this class which injects various systems used by the team.
	public override void InstallBindings()
	{
		Container.Bind<Direction>().To<Direction>().FromInstance(direction); // each team has its own direction, set when created.

		Container.Bind<CharacterController.Factory>().AsSingle();
		Container.Bind<BoardAbilityInstance.Factory>().AsSingle();
		Container.Bind<CombatEquipment.Factory>().AsSingle();
		Container.Bind<CombatEquipmentInstance.CombatWeaponInstanceFactory>().AsSingle();
		Container.Bind<CombatLocationSystem>().AsSingle();
		Container.Bind<DefenceSystem>().To<DefenceSystem>().FromNewComponentOn(gameObject).AsSingle();
		Container.Bind<IDefenceSystemInfo>().To<DefenceSystem>().FromResolve();
        // The CombatTeam instance comes from the serialized field on the prefab, not from the
        // container.
        Container.Bind<ICombatTeam>().To<CombatTeam>().FromInstance(this.CombatTeam);
		Container.Bind<MayhemSystem>().AsSingle().WithArguments<MayhemSystemSettings>(mayhemSystemSettings);
		Container.Bind<IMayhemSystemInformation>().To<MayhemSystem>().FromResolve();
		Container.Bind<TeamType>().FromInstance(teamType);

		// By Team Content
		Container.Bind<ICharacterControllerTargeter>().To<CharacterControllerTargeter>().FromNewComponentOn(gameObject).AsSingle();

		// NonLazy creates the processor component when the container is built, even if nothing
		// requests it.
		Container.Bind<ICombatAbilityProcessor>().To<CombatAbilityProcessor>().FromNewComponentOn(gameObject).AsSingle().NonLazy();
		// Every requester gets its own messenger.
		Container.Bind<CombatAbilityPowerMessenger>().To<CombatAbilityPowerMessenger>().AsTransient();

		Container.Bind<MatchTimer>().FromNewComponentOn(gameObject).AsSingle();
		Container.Bind<IMatchTimer>().To<MatchTimer>().FromResolve();

		Container.Bind<EquipmentSystem>().To<EquipmentSystem>().FromNewComponentOn(gameObject).AsSingle();
		
        MMMAnalyticsContextInstaller.Install(Container, "battleTeam");
		Container.Bind<MatchTeamAnalytics>().FromNewComponentOn(gameObject).AsSingle().NonLazy();
		
		Container.Bind<CombatCharacterInstance.Factory>().AsSingle();

		// Player teams get CharacterTurnController plus MMMTeamController, and AI teams get
		// AITurnController only. Any other team type binds no turn controller.
		switch(teamType)
		{
		case TeamType.Player:
			Container.Bind<ICombatTurnController>().To<CharacterTurnController>().FromNewComponentOn(gameObject).AsSingle().NonLazy();
			Container.Bind<MMMTeamController>().To<MMMTeamController>().FromNewComponentOn(gameObject).AsSingle().NonLazy();

			break;
		case TeamType.AI:
			Container.Bind<ICombatTurnController>().To<AITurnController>().FromNewComponentOn(gameObject).AsSingle().NonLazy();
			break;
		}

		int priorityMinimum = 0;
		bool shouldCallUpdate = false;
		// Keyed "team", with priority minimum 0 and no update call. The interface binding below
		// resolves to this same instance.
		Container.Bind<QueueSystem>().WithId("team").To<QueueSystem>().AsSingle().WithArguments(priorityMinimum, shouldCallUpdate);
        Container.Bind<IQueueSystem>().WithId("team").To<QueueSystem>().FromResolve();
	}

	//This custom factory is an extension of IFactory, where the usual way of generating an instance is overridden and modified
	public class CombatTeamFactory : IFactory<Transform, EncounterTeam, TeamType, Direction, TeamFacade>
	{
		[SwitchBladeInject]
		private IInstantiator instantiator;

		[SwitchBladeInject]
		private DiContainer container; // Injects the current container

		public TeamFacade Create(Transform parentTransform,  EncounterTeam encounterTeam, TeamType teamType, Direction direction)
		{
			//MMM: Every combat team has its own subcontainer
			DiContainer subContainer = container.CreateSubContainer();
			// Binding these in the child container lets the prefab's installer receive them
			// through Construct.
			subContainer.BindInstance<TeamType>(teamType);
			subContainer.BindInstance<Direction>(direction);

			MMMCombatTeamInstaller combatTeamInstaller = subContainer.InstantiatePrefabResourceForComponent<MMMCombatTeamInstaller>(CombatTeamPrefabLocation, parentTransform, new object[] { teamType, direction});
			// Encounter data is applied only after the prefab and its installer have been created.
			combatTeamInstaller.CombatTeam.SetupTeam(encounterTeam);

			return combatTeamInstaller.TeamFacade;
		}
	}

    /// <summary>
    /// Placeholder factory with the same argument list as CombatTeamFactory; it adds no members.
    /// </summary>
    public class CustomCombatTeamFactory : Factory<Transform, EncounterTeam, TeamType, Direction, TeamFacade>
	{ }
}
