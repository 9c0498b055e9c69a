/*
 * Each frame, when a depth handler is set, sorts this object's own canvas one order above the
 * handler's layer. It also pushes a depth distance, scaled by RelativePositionWithinLayer, to
 * every listed mesh and text effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManagerArtDepthController : MonoBehaviour {

	public List<ArtDepthOffsetMeshEffect> ToControl;
	public List<ArtDepthOffsetTMPEffect> ToControlTMP;
	[DALRARA.SwitchBlade.SwitchBladeInjectOptional]
	private CanvasCameraDepthHandler depthHandler;
	[DALRARA.SwitchBlade.SwitchBladeInject]
	private CanvasCameraDepthManager depthManager;

	private Canvas subCanvas;

	void Start()
	{
		subCanvas = gameObject.AddComponent<Canvas>();
		subCanvas.overrideSorting = true;
	}
	public float RelativePositionWithinLayer = 1;

	public void SetDepthHandler(CanvasCameraDepthHandler depthHandler)
	{
		this.depthHandler = depthHandler;
	}

	void Update ()
	{
		//Cheating by using the depth manager to get the max depth
		if (depthHandler != null) {
			// Example: a layer thickness of 2 and a relative position of 0.5 give a distance of 1.
			var depthAsDecimal = depthManager.GetThickness (depthHandler.Layer) * RelativePositionWithinLayer;

			subCanvas.sortingOrder = depthHandler.Layer + 1;
			//Give the shaderas a little oomph
			foreach (var script in ToControl)
				script.Distance = depthAsDecimal;

			foreach (var script in ToControlTMP)
				script.Distance = depthAsDecimal;
		}
	}

}
