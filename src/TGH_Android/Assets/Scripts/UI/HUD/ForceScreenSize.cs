/*
 * Sizes this RectTransform to its nearest parent Canvas's sizeDelta, and resets root's local
 * position and scale, when the component initializes. It also runs in edit mode.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class ForceScreenSize : SwitchBladeInitializableBehaviour {
    private RectTransform rectTransform;
    private RectTransform myCanvas;
    public Transform root;

    protected override void Initialized() {
        base.Initialized();
        rectTransform = gameObject.GetComponent<RectTransform>();
        SetupCanvas();
        UpdateToScreenSize();
    }

    private void SetupCanvas() {
        // With no parent Canvas, the chained GetComponent call throws. The catch logs it and
        // leaves myCanvas null, so UpdateToScreenSize leaves the size unchanged.
        try {
            myCanvas = gameObject.GetComponentInParent<Canvas>().GetComponent<RectTransform>();
            root.localPosition = Vector3.zero;
            root.localScale = Vector3.one;
        } catch {
            Snitch.Log("Could not find canvas");
        }
    }

    private void UpdateToScreenSize() {
        Initialize();
        if (myCanvas != null) {
            rectTransform.sizeDelta = myCanvas.sizeDelta;
        }
    }

}
