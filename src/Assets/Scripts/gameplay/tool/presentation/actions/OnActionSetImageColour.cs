/*
 * When dispatched, sets the UI Image's colour to the configured Color.
 */
using UnityEngine;
using UnityEngine.UI;
using DALRARA.SwitchBlade;

public class OnActionSetImageColour: MonoBehaviour, IActionResponder {

    public Image Image;
    public Color Color;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        Image.color = Color;
    }
}
