/*
 * Dispatches once per turn when the active team's normalized match timer falls to dispatchAt or
 * below. Each turn start moves the subscription to the new active team's timer and clears the
 * once-per-turn flag. Disable removes both subscriptions.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;

public class CombatTimerDispatcher : BaseDispatcher {
    /// <summary>
    /// This is the fraction of the turn's time left; for example, 0.1 fires when 10% of the timer
    /// remains.
    /// </summary>
    [SerializeField] private float dispatchAt = 0.1f;
    [SwitchBladeInject] private CombatSystem combatSystem;

    private bool hasDispatchedThisRound = false;
    private IObservableValue<float> lastAttachedTo;

    protected override void OnEnable() {
        combatSystem.CombatTurnManager.OnTurnStart += ResetRound;
        // ResetRound is called directly so that the turn already in progress is watched;
        // ResetRound does not use its team and turn arguments.
        ResetRound(combatSystem.CombatTurnManager.ActiveTeamFacade.CombatTeam, 0);
    }

    private void OnDisable() {
        if(lastAttachedTo != null) {
            lastAttachedTo.OnValueChanged -= TimeLeftNormalized_OnValueChanged;
            lastAttachedTo = null;
        }
        combatSystem.CombatTurnManager.OnTurnStart -= ResetRound;
    }

    private void ResetRound(ICombatTeam activeTeam, int turnNumber) {
        // Detaches from the previous team's timer so its changes no longer reach this dispatcher.
        if(lastAttachedTo != null) {
            lastAttachedTo.OnValueChanged -= TimeLeftNormalized_OnValueChanged;
            lastAttachedTo = null;
        }

        hasDispatchedThisRound = false;
        lastAttachedTo = combatSystem.CombatTurnManager.ActiveTeamFacade.MatchTimer.TimeLeftNormalized;
        lastAttachedTo.OnValueChanged += TimeLeftNormalized_OnValueChanged;
    }

    private void TimeLeftNormalized_OnValueChanged() {
        if(hasDispatchedThisRound == false && 
            combatSystem.CombatTurnManager.ActiveTeamFacade.MatchTimer.TimeLeftNormalized.Current <= dispatchAt) {
            hasDispatchedThisRound = true;
            Dispatch();
        }
    }
}
