/*
 * When dispatched, plays stateName on the given Animator layer; timeInState is Animator.Play's
 * normalized start time, with 0 meaning the start.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionPlayMechanimState : MonoBehaviour, IActionResponder {

    public Animator anim;
    public string stateName;
    public float timeInState = 0;
    public int layer = 0;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        anim.Play(stateName, layer, timeInState);
	}
}
