/*
 * When dispatched, applies an impulse torque to the 2D body, drawn at random between minForce and
 * maxForce, 0 to 45 by default.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionAddTorque2D : SwitchBladeInitializableBehaviour, IActionResponder {

    public Rigidbody2D body2D;
    public float minForce;
    public float maxForce = 45f;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        body2D.AddTorque(Random.Range(minForce, maxForce), ForceMode2D.Impulse);
	}
}
