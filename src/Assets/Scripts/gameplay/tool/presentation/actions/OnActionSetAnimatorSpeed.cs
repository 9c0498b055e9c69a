/*
 * When dispatched, sets the Animator's playback speed to a random value between minSpeed and
 * maxSpeed, 0.5 to 2.5 by default.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionSetAnimatorSpeed : MonoBehaviour, IActionResponder {

    public Animator anim;
    public float minSpeed = 0.5f;
    public float maxSpeed = 2.5f;

    public void DispatchEvent (ISwitchBladeWrapper provider = null) {
        anim.speed = Random.Range(minSpeed, maxSpeed);
    }
}
