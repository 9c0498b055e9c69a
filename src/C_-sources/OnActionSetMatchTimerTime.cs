/*
 * When dispatched, jumps the match timer to timeToJumpTo; the active team is resolved at dispatch
 * time.
 */
using UnityEngine;
using DALRARA.SwitchBlade;

public class OnActionSetMatchTimerTime : SwitchBladeInitializableBehaviour, IActionResponder {
    [SwitchBladeInject]private CombatSystem combatSystem;
    [SerializeField] private float timeToJumpTo;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        combatSystem.CombatTurnManager.ActiveTeamFacade.MatchTimer.JumpToTime(timeToJumpTo);
    }
}
