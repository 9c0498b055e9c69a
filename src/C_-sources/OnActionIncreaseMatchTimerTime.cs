/*
 * When dispatched, adds increaseByNormalizedTime, in the timer's normalized units, to the match
 * timer of whichever team is active at that moment.
 */
using UnityEngine;
using DALRARA.SwitchBlade;

public class OnActionIncreaseMatchTimerTime : SwitchBladeInitializableBehaviour, IActionResponder {
    [SerializeField]private float increaseByNormalizedTime;
    [SwitchBladeInject]private CombatSystem combatSystem;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        combatSystem.CombatTurnManager.ActiveTeamFacade.MatchTimer.AddTimeNormalized(increaseByNormalizedTime);
    }
}
