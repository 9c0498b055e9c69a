/*
 * Binds the TeamFacade this UI subtree receives: the combat system's left team when teamType is
 * Player, and its right team for every other team type.
 */
using DALRARA.SwitchBlade;
using Zenject;

public class MatchCharacterUIInstaller : MonoInstaller<MatchCharacterUIInstaller>
{
	public TeamType teamType;

	[SwitchBladeInject]
	private CombatSystem combatSystem;
	
	public override void InstallBindings()
	{
		switch (teamType)
		{
		case TeamType.Player:
			Container.Bind<TeamFacade>().FromInstance(combatSystem.LeftTeamFacade);
			break;
		default:
			Container.Bind<TeamFacade>().FromInstance(combatSystem.RightTeamFacade);
			break;
		}
	}
}
