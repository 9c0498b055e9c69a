/*
 * Camera moves are requested as prioritized lenses: pivot left or right, zoom in or out, or a
 * normalized zoom amount that returns its own lens type. The rect transforms for the match view
 * and for each team's focus are exposed alongside.
 */
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

public interface ICombatEnvironmentCameraController
{
    Lens RequestPivotLeftLens(float priority);
    Lens RequestPivotRightLens(float priority);
    Lens RequestZoomInLens(float priority);
    Lens RequestZoomOutLens(float priority);

    EnvironmentCameraZoomLens RequestZoomLens(float priority, float zoomAmountNormalized);

    RectTransform DynamicMatchCameraRectTransform { get; }
    RectTransform BaseMatchCameraRectTransform { get; }
    RectTransform LeftTeamFocusRectTransform { get; }
    RectTransform RightTeamFocusRectTransform { get; }
}
