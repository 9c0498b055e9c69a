/*
 * While enabled, holds the prepare step of the turn for each side whose team type equals
 * forTeamType, using a lock-in-prepare lens from that side's CharacterTurnControl. OnEnable
 * finishes and clears any leftover lenses before requesting new ones, and OnDisable finishes and
 * clears them, so each matching side holds at most one lens.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Locks in the action which the current combat character has chosen by
/// holding the prepare action.
/// </summary>
public class LockInPrepareAction : SwitchBladeInitializableBehaviour
{
    [SerializeField]
    private TeamType forTeamType;

    [SwitchBladeInject]
    private CombatSystem combatSystem;

    /// <summary>
    /// Holds the prepare lock-in lenses, one per matching side after each enable.
    /// </summary>
    private List<Lens> lockInExecutionActionLens = new List<Lens>();

    protected override void OnEnable()
    {
        base.OnEnable();

        for (int i = 0; i < lockInExecutionActionLens.Count; i++)
        {
            var lens = lockInExecutionActionLens[i];
            if (lens.IsFinished == false)
            {
                lens.Finish();
            }
        }
        lockInExecutionActionLens.Clear();

        if (combatSystem.LeftTeamFacade.CombatTeam.TeamType == forTeamType)
        {
            lockInExecutionActionLens.Add(
                combatSystem.LeftTeamFacade.CharacterTurnControl.RequestLockInPrepareTurnLens());
        }

        if (combatSystem.RightTeamFacade.CombatTeam.TeamType == forTeamType)
        {
            lockInExecutionActionLens.Add(
                combatSystem.RightTeamFacade.CharacterTurnControl.RequestLockInPrepareTurnLens());
        }
    }

    public void OnDisable()
    {
        for (int i = 0; i < lockInExecutionActionLens.Count; i++)
        {
            var lens = lockInExecutionActionLens[i];
            if (lens.IsFinished == false)
            {
                lens.Finish();
            }
        }
        lockInExecutionActionLens.Clear();
    }
}
