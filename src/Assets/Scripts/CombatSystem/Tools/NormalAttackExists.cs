/*
 * Initializable behaviour that only receives an injected attack rhythm system.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class NormalAttackExists: SwitchBladeInitializableBehaviour {

    [SwitchBladeInject]
    AttackRhythmSystem attackRhythmSystem;
}
