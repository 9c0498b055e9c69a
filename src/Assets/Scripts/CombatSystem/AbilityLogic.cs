/*
 * Initializable behaviour with an injected turn controller; its Initialized override only runs the
 * base step.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class AbilityLogic : SwitchBladeInitializableBehaviour {
    [SwitchBladeInject]
    ICombatTurnController turnController;

    protected override void Initialized() {
        base.Initialized();
    }
}
