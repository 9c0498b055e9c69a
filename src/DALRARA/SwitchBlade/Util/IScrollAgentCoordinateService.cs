using UnityEngine;

namespace DALRARA.SwitchBlade.Util
{
	public interface IScrollAgentCoordinateService
	{
		Vector2 BaseFrameSize { get; }
		Rect FrameBounds { get; }
		float MinMagnification { get; }
		float MaxMagnification { get; }
		Vector2 ScreenToFrameOffset (Vector2 screenPos);
	}
}
