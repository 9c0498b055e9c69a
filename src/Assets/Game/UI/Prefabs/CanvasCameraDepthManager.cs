/*
 * Assigns camera depths to UI layers from the lenses currently requested. Each RequestLens call
 * registers a lens with a layer, a size and a layerable flag; the layout is rebuilt then and again
 * once the lens settles, and after each rebuild onUpdate tells listeners to re-read GetDepth or
 * GetThickness.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

public class CanvasCameraDepthManager : SwitchBladeInitializableBehaviour {
	LensManager<CanvasCameraDepthLens> depthLenses = new LensManager<CanvasCameraDepthLens>();
	public event Action onUpdate = delegate {};
	Dictionary<int, LayoutValue> layoutValues;
	float scaleMultiplier = 0.0006006745f;

	public CanvasCameraDepthLens RequestLens(int layer, float size, bool layerable){
		CanvasCameraDepthLens lens = depthLenses.CreateLens();
		lens.Layer = layer;
        lens.CountsAsLayerable = layerable;
		lens.Size = size;
		RebuildLayoutValues();
		// Rebuilds again once the lens settles, so a released layer drops out of the layout.
		lens.Always(() => RebuildLayoutValues());
		return lens;
	}

	void RebuildLayoutValues(){
		if (layoutValues == null)
			layoutValues = new Dictionary<int, LayoutValue>();
		layoutValues.Clear();
		Queue<int> layersSorted = GetLayersToSort();

		var depthOffset = UserInterfaceConstants.BaseDepth;
		float lastThickness = 0;
		while(layersSorted.Count > 0){
			var layer = layersSorted.Dequeue();
			depthOffset -= lastThickness;

			// Layers go in ascending order from BaseDepth D toward the camera: a layer's thickness
			// is its depth times scaleMultiplier times its largest lens size, and the next layer
			// starts that thickness plus 0.1 nearer. Example: with only size-0 lenses, layers 0
			// and 5 sit at D and D - 0.1.
			lastThickness = depthOffset * scaleMultiplier * GetMaxLayerSize(layer);

			layoutValues.Add(layer, new LayoutValue(){
				Depth = depthOffset,
				Thickness = lastThickness
			});

			lastThickness += 0.1f;
		}
		onUpdate();
	}

	float GetMaxLayerSize(int fromLayer)
	{
		var lenses = depthLenses.Lenses;
		var maxSize = 0f;
		foreach (var item in lenses)
        {
            var depthLens = (CanvasCameraDepthLens)item;
            if (depthLens.Layer == fromLayer)
            {
                maxSize = Mathf.Max(maxSize, depthLens.Size);
            }
        }
		return maxSize;
	}

    public int GetCurrentMaxLayer(bool overrideLayerable = false)
    {
        var lenses = depthLenses.Lenses;
        // Sentinel for no matching lens, in which case the message is logged and 0 is returned.
        // Only layerable lenses count unless overrideLayerable is set.
        var maxLayer = -999;
        foreach (var item in lenses)
        {
            var depthLens = (CanvasCameraDepthLens)item;
            if (depthLens.CountsAsLayerable || overrideLayerable)
            {
                maxLayer = Mathf.Max(maxLayer, depthLens.Layer);
            }
        }
        if (maxLayer == -999)
        {
            Snitch.Log("No layerlenses found", null);
            maxLayer = 0;
        }
        return maxLayer;
    }

	Queue<int> GetLayersToSort(){
		var allLayers = new List<int>();
		var lenses = depthLenses.Lenses;
		foreach (var item in lenses)
		{
			var depthLens = (CanvasCameraDepthLens)item;
			if (!allLayers.Contains(depthLens.Layer))
				allLayers.Add(depthLens.Layer);
		}

		allLayers = allLayers.OrderBy(c => c).ToList();

		var performanced = new Queue<int>();
		for (int i = 0; i < allLayers.Count; i++)
			performanced.Enqueue(allLayers[i]);
		return performanced;
	}

	public float GetDepth(int forLayer){
		// Throws for a layer that had no lens at the last rebuild.
		return layoutValues[forLayer].Depth;
	}

	public float GetThickness(int forLayer){
		return layoutValues[forLayer].Thickness;
	}

	public struct LayoutValue{
		public float Depth;
		public float Thickness;
	}
}
