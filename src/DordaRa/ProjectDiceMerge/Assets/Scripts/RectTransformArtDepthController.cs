/*
 * Each frame, measures the shortest world-space edge of parentRect and writes it as Distance on
 * every listed mesh and TMP art-depth effect. Their offset therefore follows the rect's size on
 * screen. Nothing is updated while parentRect is null.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using UnityEngine.UI;

public class RectTransformArtDepthController : MonoBehaviour
{
	public RectTransform parentRect;

	public List<ArtDepthOffsetMeshEffect> ToControl;
	public List<ArtDepthOffsetTMPEffect> ToControlTMP;
	Vector3[] corners = new Vector3[4];

	void Update()
	{
		if (parentRect != null)
		{	
			var minDim = Mathf.Min(parentRect.rect.width, parentRect.rect.height);
			// The corners array is reused across frames, so filling it here allocates nothing.
			parentRect.GetWorldCorners(corners);
			var actualMinSide = Vector3.Distance(corners[0], corners[1]);
			// Checks edges 0-1, 1-2 and 2-3; in a rectangle the missing edge 3-0 matches 1-2. A
			// rect that spans 200 by 100 world units gives 100.
			for (int i = 2; i < corners.Length; i++)
			{
				actualMinSide = Mathf.Min(actualMinSide, Vector3.Distance(corners[i], corners[i - 1]));
			}

			foreach (var tgt in ToControl)
			{
				tgt.Distance = actualMinSide;
			}

			foreach (var tgt in ToControlTMP)
			{
				tgt.Distance = actualMinSide;
			}
		}
	}

}
