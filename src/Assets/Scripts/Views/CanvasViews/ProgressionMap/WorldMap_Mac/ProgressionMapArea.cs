/*
 * Holds the node layout container and answers world-space geometry queries about the node views
 * under it. Every public method calls Initialize first, so the queries can be used before normal
 * initialization has happened. Initialized removes the encounter template and moves the area to
 * the world origin.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Zenject;
using Rect = UnityEngine.Rect;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;
using Plane = UnityEngine.Plane;

public class ProgressionMapArea : SwitchBladeInitializableBehaviour
{
	public RectTransform NodeLayout;
	public MMMNodeViewEncounter EncounterNodeTemplate;

	protected override void Initialized()
	{
		// Unparenting first removes the template from this hierarchy at once; Destroy itself only
		// takes effect at the end of the frame.
		EncounterNodeTemplate.gameObject.transform.SetParent(null);
		Destroy(EncounterNodeTemplate.gameObject);
		EncounterNodeTemplate = null;

		transform.position = Vector3.zero;
	}

	public void ForceLayout()
	{
		Initialize();

		LayoutRebuilder.ForceRebuildLayoutImmediate(NodeLayout);
	}

	public Rect GetContainerWorldRect()
	{
		Initialize();

		Vector3[] worldCorners = new Vector3[4];
		NodeLayout.GetWorldCorners(worldCorners);
		// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so width is
		// [3].x-[0].x and height is [1].y-[0].y.
		return new Rect(worldCorners[0].x, worldCorners[0].y, worldCorners[3].x - worldCorners[0].x, worldCorners[1].y - worldCorners[0].y);
	}

	public Rect GetWorldRectFirstToLastNodeCenters()
	{
		Initialize();

		float firstWorldPosX = GetFirstNodeWorldX();
		float lastWorldPosX = GetLastNodeWorldX();

		// Only the horizontal span is meaningful; y and height are zero.
		return new Rect(firstWorldPosX, 0, lastWorldPosX - firstWorldPosX, 0);
	}

	public float GetNodeWorldX(MMMMapNode node)
	{
		Initialize();
		MMMNodeView[] views = NodeLayout.GetComponentsInChildren<MMMNodeView>();
		foreach (MMMNodeView view in views)
		{
			if (view.Node == node)
			{
				return view.transform.position.x;
			}
		}

		// A node with no matching view yields 0, which looks the same as a view at x = 0.
		return 0;
	}

	public float GetFirstNodeWorldX()
	{
		Initialize();

		// Only active views count, and the first one in hierarchy order is used.
		MMMNodeView view = NodeLayout.GetComponentInChildren<MMMNodeView>();
		if (view != null)
		{
			return view.transform.position.x;
		}

		return 0;
	}

	public float GetLastNodeWorldX()
	{
		Initialize();
		MMMNodeView[] views = NodeLayout.GetComponentsInChildren<MMMNodeView>();
		if (views.Length > 0)
		{
			MMMNodeView view = views[views.Length - 1];
			return view.transform.position.x;
		}

		return 0;
	}

	public Plane GetWorldScrollPlane()
	{
		Initialize();
		// The plane faces Vector3.back and passes through the area's position.
		return new Plane(Vector3.back, transform.position);
	}
}
