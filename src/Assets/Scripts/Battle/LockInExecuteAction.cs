/*
 * While enabled, holds the execute step of the turn for each side whose team type equals
 * forTeamType. It does this by requesting a lock-in-execute lens from that side's
 * CharacterTurnControl. OnEnable first finishes and clears any lenses still held, then requests
 * new ones, and OnDisable finishes and clears them. If both teams match, two lenses are held.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Locks in the action which the current combat character has chosen by
/// holding the execute action.
/// </summary>
public class LockInExecuteAction : SwitchBladeInitializableBehaviour
{
    [SerializeField]
    private int roundNumber;

    [SerializeField]
    private TeamType forTeamType;

    [SwitchBladeInject]
    private CombatSystem combatSystem;

    private List<Lens> lockInExecutionActionLens = new List<Lens>();

    protected override void OnEnable()
    {
        base.OnEnable();

        // Clearing leftovers first means repeated enables never stack more than one lens per side.
        for(int i = 0; i < lockInExecutionActionLens.Count; i++)
        {
            var lens = lockInExecutionActionLens[i];
            if(lens.IsFinished == false)
            {
                lens.Finish();
            }
        }
        lockInExecutionActionLens.Clear();

        if(combatSystem.LeftTeamFacade.CombatTeam.TeamType == forTeamType)
        {
            lockInExecutionActionLens.Add(
                combatSystem.LeftTeamFacade.CharacterTurnControl.RequestLockInExecuteTurnLens());
        }

        if(combatSystem.RightTeamFacade.CombatTeam.TeamType == forTeamType)
        {
            lockInExecutionActionLens.Add(
                combatSystem.RightTeamFacade.CharacterTurnControl.RequestLockInExecuteTurnLens());
        }
    }

    public void OnDisable()
    {
        for(int i = 0; i < lockInExecutionActionLens.Count; i++)
        {
            var lens = lockInExecutionActionLens[i];
            if(lens.IsFinished == false)
            {
                lens.Finish();
            }
        }
        lockInExecutionActionLens.Clear();
    }
}
