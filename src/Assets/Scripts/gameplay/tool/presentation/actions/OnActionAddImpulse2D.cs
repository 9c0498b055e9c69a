/*
 * When dispatched, applies an impulse to the 2D body, with each axis drawn at random between
 * minForce and maxForce; by default both axes fall between 0 and 1.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionAddImpulse2D : SwitchBladeInitializableBehaviour, IActionResponder {

    public Rigidbody2D body2D;
    public Vector2 minForce = Vector2.zero;
    public Vector2 maxForce = Vector2.one;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        body2D.AddForce(new Vector2(Random.Range(minForce.x, maxForce.x), Random.Range(minForce.y, maxForce.y)), ForceMode2D.Impulse);
	}
}
