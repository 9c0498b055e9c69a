/*
 * When dispatched, sets the configured trigger on the injected tile's animator so that its
 * Animator transitions can react.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionTileAnimationTrigger: MonoBehaviour, IActionResponder {

    [SwitchBladeInject]
    MMMTile tile;

    [SerializeField]
    string trigger;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        this.tile.animator.SetTrigger(trigger);
    }
}
