/// <summary>
/// Exposes a friendly team, a target team and a target character. ConfigureTargets accepts the
/// friendly and enemy teams.
/// </summary>
public interface ICharacterControllerTargeter 
{
    TeamFacade FriendlyTeamFacade { get; }
    CharacterController Target { get; }
    TeamFacade TargetTeamFacade { get; }

    void ConfigureTargets(TeamFacade friendlyTeam, TeamFacade enemyTeam);
}
