/*
 * Stores which team a character fights for and which it fights against, and resolves its target as
 * the enemy team's current character.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;

public class CharacterControllerTargeter : SwitchBladeInitializableBehaviour, ICharacterControllerTargeter
{
    public TeamFacade FriendlyTeamFacade { get; private set; }
    public TeamFacade TargetTeamFacade { get; private set; }
    /// <summary>
    /// Read fresh on every access, so a swap on the enemy team takes effect at once.
    /// ConfigureTargets must be called first.
    /// </summary>
    public CharacterController Target
    {
        get
        {
            return TargetTeamFacade.CombatTeam.CurrentCharacterSystem;
        }
    }

    public void ConfigureTargets(TeamFacade friendlyTeam, TeamFacade enemyTeam)
    {
        FriendlyTeamFacade = friendlyTeam;
        TargetTeamFacade = enemyTeam;
    }
}
