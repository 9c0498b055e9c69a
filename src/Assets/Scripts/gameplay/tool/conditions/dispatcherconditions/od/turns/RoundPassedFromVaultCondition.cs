/*
 * Dispatcher condition whose round target comes from a point vault: it becomes true once the
 * rounds elapsed since enabling reach the vault's current count for the configured damage type.
 * OnEnable records the baseline round, fetches the vault observable, and subscribes CheckCondition
 * to both the round number and the vault count. OnDisable removes both subscriptions.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;

public class RoundPassedFromVaultCondition : SwitchBladeInitializableBehaviour, IDispatcherCondition {

    [SerializeField]
    PointVaultBehaviour PointVaultBehaviour;

    [SerializeField]
    DamageType DamageType;

    [SwitchBladeInject]
    private CombatSystem combatSystem;
    private int initializingRound;
    private IObservable<decimal> vaultObservable;

    private ObservableStruct<bool> observableRoundPassed = new ObservableStruct<bool>();

    protected override void Initialized()
    {
        if (this.isActiveAndEnabled) this.InitializedThenEnabled();
    }

    /// <summary>
    /// Setup lives in OnEnable, so every re-enable takes a fresh baseline round and a fresh vault
    /// observable.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();
        this.initializingRound = this.combatSystem.CombatTurnManager.ObservableRoundNumber.Current;
        this.vaultObservable = this.PointVaultBehaviour.PointVault.GetObservableCount(this.DamageType);
        this.combatSystem.CombatTurnManager.ObservableRoundNumber.OnValueChanged += this.CheckCondition;
        vaultObservable.OnValueChanged += this.CheckCondition;
        this.CheckCondition();
    }

    private void OnDisable() {
        this.combatSystem.CombatTurnManager.ObservableRoundNumber.OnValueChanged -= this.CheckCondition;
        vaultObservable.OnValueChanged -= this.CheckCondition;
    }

    private void CheckCondition() {
        decimal vaultCount;
        vaultObservable.TryGetCurrentValue(out vaultCount);

        // Example: enabled at round 3 with a vault count of 2, it turns true from round 5; raising
        // the count before then delays it. Once true it stays true.
        if (this.combatSystem.CombatTurnManager.ObservableRoundNumber.Current - this.initializingRound >= vaultCount) {
            this.observableRoundPassed.UpdateValue(true);
        }
    }

    public IObservableValue<bool> ObservableCondition { get { return this.observableRoundPassed; } }
}
