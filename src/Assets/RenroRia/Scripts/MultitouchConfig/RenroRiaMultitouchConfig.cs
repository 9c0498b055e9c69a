/*
 * Requests a multitouch lens from the injected service while the component is enabled and finishes
 * it when disabled. The service applies the highest-priority lens among those active.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;

public class RenroRiaMultiTouchConfig: SwitchBladeInitializableBehaviour {

    [SerializeField] private int priority;
    [SerializeField] private bool multiTouchActive;

    [SwitchBladeInject] private RenroRiaMultiTouchService multiTouchService;

    private Lens lens;

    protected override void OnEnable() {
        // Finishes any lens still held before requesting a new one, so one component never holds
        // two lenses.
        if (lens != null) {
            lens.Finish();
        }
        lens = multiTouchService.RequestLens(priority, multiTouchActive);
    }

    private void OnDisable() {
        if (lens != null) {
            lens.Finish();
            lens = null;
        }
    }
}
