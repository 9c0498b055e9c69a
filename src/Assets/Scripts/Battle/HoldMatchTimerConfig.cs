/*
 * Stops the match timer of the team that is active at enable time, for as long as the component is
 * enabled. It does this through a stop-timer lens that is finished on disable, and any lens left
 * open from an earlier enable is finished first.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

/// <summary>
/// This component hold the match timer while it is enabled
/// </summary>
public class HoldMatchTimerConfig : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private CombatSystem combatSystem;

    private DALRARA.SwitchBlade.Util.Lenses.Lens lens;

    protected override void OnEnable()
    {
        if (lens != null && lens.IsFinished == false)
        {
            lens.Finish();
        }

        lens = combatSystem.CombatTurnManager.ActiveTeamFacade.MatchTimer.RequestStopTimerLens();
    }

    public void OnDisable()
    {
        if (lens != null && lens.IsFinished == false)
        {
            lens.Finish();
        }
    }
}
