/*
 * Initializable behaviour that adds nothing to its SwitchBladeInitializableBehaviour base.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class MMMSimpleLockedNodeView : SwitchBladeInitializableBehaviour
{
}
