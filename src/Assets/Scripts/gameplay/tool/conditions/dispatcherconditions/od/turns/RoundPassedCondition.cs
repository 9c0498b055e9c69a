/*
 * Dispatcher condition that turns true once Rounds rounds have elapsed since it was enabled. It
 * records the current round as a baseline, listens to the round number, and checks the difference
 * on every change.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;

public class RoundPassedCondition : SwitchBladeInitializableBehaviour, IDispatcherCondition {

    [SerializeField]
    private int Rounds;
    [SwitchBladeInject]
    private CombatSystem combatSystem;
    private int initializingRound;
    private ObservableStruct<bool> observableRoundPassed = new ObservableStruct<bool>();

    protected override void Initialized() {
        if (this.isActiveAndEnabled) this.InitializedThenEnabled();
    }

    protected override void InitializedThenEnabled() {
        // Each enable resets the baseline, so the count restarts from the round of enabling.
        this.initializingRound = this.combatSystem.CombatTurnManager.ObservableRoundNumber.Current;
        this.combatSystem.CombatTurnManager.ObservableRoundNumber.OnValueChanged += this.ObservableRoundNumber_OnValueChanged;
        this.CheckCondition();
    }

    private void OnDisable() {
        this.combatSystem.CombatTurnManager.ObservableRoundNumber.OnValueChanged -= this.ObservableRoundNumber_OnValueChanged;
    }

    private void ObservableRoundNumber_OnValueChanged() {
        this.CheckCondition();
    }

    private void CheckCondition() {
        // Example: with Rounds 2 and enabled at round 4, it becomes true at round 6; Rounds 0 is
        // true at once. Nothing sets it back to false.
        if (this.combatSystem.CombatTurnManager.ObservableRoundNumber.Current - this.initializingRound >= this.Rounds) {
            this.observableRoundPassed.UpdateValue(true);
        }
    }

    public IObservableValue<bool> ObservableCondition { get { return this.observableRoundPassed; } }
}
