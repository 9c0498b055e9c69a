/*
 * Places a canvas in front of the UI camera at the depth and sort order that the shared depth
 * manager gives its layer. While enabled it holds a size-zero base lens on its layer, which puts
 * that layer into the manager's layout, and it re-reads its depth on every manager update;
 * disabling finishes the lens and unsubscribes. Changing Layer swaps the base lens and reapplies
 * the depth.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

[RequireComponent (typeof(Canvas))]
public class CanvasCameraDepthHandler : SwitchBladeInitializableBehaviour
{
    public bool countsAsLayerable = true;
    Canvas canvas;

    //Setting layer here is simplest way to avoid problem with 'two lenses out at any time' on the same canvas.
    //Lens is obtained when object is enabled, but cleared when it's disabled.
	[SerializeField]
    int layer;
    /// <summary>
    /// The accessors call Initialize first so canvas is assigned before it is read or used.
    /// </summary>
    public int Layer
    {
        get { Initialize(); return layer; }
        set 
        {
            Initialize();
            layer = value;
            RefreshBaseLens();
            SetDepth();
        }
    }
    public Canvas Canvas
    {
        get
        {
            Initialize();
            return canvas;
        }
    }

    CanvasCameraDepthLens baseLens;

    [SwitchBladeInject]
    CanvasCameraDepthManager depthManager;
    [SwitchBladeInject]
	UICamera uiCam;
    [SwitchBladeInjectOptional]
    SortingLayerOverride sortingLayerOverride;

    protected override void Initialized()
    {
        canvas = gameObject.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = uiCam.Camera;
        if (isActiveAndEnabled)
            InitializedThenEnabled();
    }

    protected override void InitializedThenEnabled()
    {
        if (sortingLayerOverride != null)
            layer = sortingLayerOverride.Layer;
        RefreshBaseLens();
        SetDepth();
        depthManager.onUpdate += SetDepth;

    }

	void OnDisable()
    {
        if (baseLens != null)
        {
	        CanvasCameraDepthLens toFinish = baseLens;
            // Cleared before Finish so any SetDepth that runs while the lens finishes sees no lens
            // and skips.
            baseLens = null;
            toFinish.Finish();
        }
		depthManager.onUpdate -= SetDepth;
    }

    void RefreshBaseLens()
    {
        // A lens held for a different layer is finished before a new one is requested for the
        // current layer.
        if (baseLens != null && layer != baseLens.Layer)
        {
            var toFinish = baseLens;
            baseLens = null;
            toFinish.Finish();
        }
        if (baseLens == null && gameObject != null && gameObject.activeInHierarchy)
        {
            baseLens = depthManager.RequestLens(layer, 0, countsAsLayerable);
        }
        
    }

    public CanvasCameraDepthLens RequestLens(float size)
    {
        return depthManager.RequestLens(layer, size, countsAsLayerable);
    }

    void SetDepth()
    {
        // Needs a live base lens, since that keeps this layer in the manager's layout and GetDepth
        // would otherwise fail on a missing key.
        if (baseLens != null && gameObject != null && gameObject.activeInHierarchy)
        {
            canvas.planeDistance = depthManager.GetDepth(layer);
            canvas.sortingOrder = layer;
        }
    }
}

public class SortingLayerOverride {
    public SortingLayerOverride(int layer){ Layer = layer; }
    public int Layer {get;set;}
}
