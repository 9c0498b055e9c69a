/*
 * On initialization, copies the assigned canvas's rect width and height into this object's
 * LayoutElement preferred size, so layout groups size it to fill the canvas. It runs only once, at
 * initialization.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class FullScreenPreferredSize : SwitchBladeInitializableBehaviour {
    public Canvas canvas;

    protected override void Initialized() {
        var rtransform = canvas.GetComponent<RectTransform>();
        var layout = gameObject.GetComponent<LayoutElement>();
        layout.preferredHeight = rtransform.rect.height;
        layout.preferredWidth = rtransform.rect.width;
    }
}
