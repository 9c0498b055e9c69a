/*
 * Dispatcher condition that is true while the referenced point vault's total count is zero and
 * false otherwise. Once initialized and enabled, it subscribes to the total's change event and
 * re-evaluates on each change. It unsubscribes on disable.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;


public class PointVaultIsEmptyCondition : SwitchBladeInitializableBehaviour, IDispatcherCondition {

    [SerializeField]
    private PointVaultBehaviour pointVault;
    
    private ObservableStruct<bool> observableRoundPassed = new ObservableStruct<bool>();

    protected override void Initialized() {
        // If initialization finishes while the object is already enabled, the enabled setup runs
        // right away.
        if (this.isActiveAndEnabled) this.InitializedThenEnabled();
    }

    protected override void InitializedThenEnabled() {
        pointVault.PointVault.TotalCount.OnValueChanged += this.TotalCount_OnValueChanged;
        this.CheckCondition();
    }

    private void OnDisable() {
        pointVault.PointVault.TotalCount.OnValueChanged -= this.TotalCount_OnValueChanged;
    }

    private void TotalCount_OnValueChanged() {
        this.CheckCondition();
    }

    private void CheckCondition() {
        this.observableRoundPassed.UpdateValue(pointVault.PointVault.TotalCount.Current == 0);
    }


    public IObservableValue<bool> ObservableCondition { get { return this.observableRoundPassed; } }
}
