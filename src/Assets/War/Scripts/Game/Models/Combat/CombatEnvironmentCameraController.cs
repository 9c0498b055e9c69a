/*
 * Drives a camera rig's Y rotation and scale from stacks of requested lenses. Each request adds a
 * lens to the pivot or zoom list and recomputes, and only the highest-priority lens in a list sets
 * the value. When a lens finishes, its Always callback removes it and recomputes. With no pivot
 * lenses the angle goes back to 0, and with no zoom lenses the scale goes back to 1. Initialized
 * builds a dynamic frame from the base frame and parents it under the control handle. The public
 * getters and request methods call Initialize() before they touch any state.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using Zenject;

public class CombatEnvironmentCameraController : SwitchBladeInitializableBehaviour, ICombatEnvironmentCameraController
{
    #region Injected Members

    [SwitchBladeInject]
    AspectCorrectedFrameFactory frameFactory;

    #endregion Injected Members

    #region Inspector Members

    /// <summary>
    /// Rotation in degrees around Y applied through localEulerAngles. Left lenses use +pivotAmount
    /// and right lenses use -pivotAmount.
    /// </summary>
    [SerializeField]
    float pivotAmount = 5;

    [SerializeField]
    Transform controlHandle;

    /// <summary>
    /// Scale used at a normalized zoom of +1 (fully in). maxZoomOutAmount is the scale used at -1
    /// (fully out).
    /// </summary>
    [SerializeField]
    float maxZoomInAmount = 0.35f;

    [SerializeField]
    float maxZoomOutAmount = 1.8f;

    [SerializeField]
    RectTransform baseCameraRectTransform;

    #endregion Inspector Members

    /// <summary>
    /// Created in Initialized as a child of controlHandle, so it follows the handle's rotation and
    /// scale.
    /// </summary>
    RectTransform dynamicMatchCameraRectTransform;

    public RectTransform BaseMatchCameraRectTransform
    {
        get
        {
            Initialize();

            return baseCameraRectTransform;
        }
    }

    [SerializeField]
    RectTransform leftTeamFocusRectTransform;

    public RectTransform LeftTeamFocusRectTransform
    {
        get
        {
            Initialize();

            return leftTeamFocusRectTransform;
        }
    }

    [SerializeField]
    RectTransform rightTeamFocusRectTransform;

    public RectTransform RightTeamFocusRectTransform
    {
        get
        {
            Initialize();

            return rightTeamFocusRectTransform;
        }
    }

    public RectTransform DynamicMatchCameraRectTransform
    {
        get
        {
            Initialize();

            return dynamicMatchCameraRectTransform;
        }
    }

    private List<EnvironmentCameraPivotLens> CameraPivotLenses = new List<EnvironmentCameraPivotLens>();
    private List<EnvironmentCameraZoomLens> CameraZoomLenses = new List<EnvironmentCameraZoomLens>();

    protected override void Initialized()
    {
        dynamicMatchCameraRectTransform = frameFactory.Create(baseCameraRectTransform);
        // Passing true keeps the frame's world placement when it is reparented under the handle.
        dynamicMatchCameraRectTransform.SetParent(controlHandle, true);
    }

    /// <summary>
    /// Sorts the lenses by descending priority and applies the top lens's angle. List.Sort is not
    /// stable, so among lenses with equal priority there is no guarantee which one wins. X and Z
    /// rotation are always set to 0.
    /// </summary>
    private void UpdatePivot()
    {
        float angle = 0;

        if (CameraPivotLenses.Count > 0)
        {
            CameraPivotLenses.Sort(delegate(EnvironmentCameraPivotLens lens1, EnvironmentCameraPivotLens lens2)
                                   {
                                       return lens2.Priority.CompareTo(lens1.Priority);
                                   });

            angle = CameraPivotLenses[0].Pivot;
        }

        controlHandle.localEulerAngles = new Vector3(0, angle, 0);
    }

    /// <summary>
    /// Takes the top-priority zoom and clamps it to -1..1, so a lens value of 3 acts as 1. Zero
    /// gives scale 1 without calling Remap. Positive values pass through Remap with the ranges 0..1
    /// and 1..maxZoomInAmount, and negative values with 0..-1 and 1..maxZoomOutAmount. Z scale
    /// always stays 1.
    /// </summary>
    private void UpdateZoom()
    {
        float normalizedZoom = 0;

        if (CameraZoomLenses.Count > 0)
        {
            CameraZoomLenses.Sort(delegate(EnvironmentCameraZoomLens lens1, EnvironmentCameraZoomLens lens2)
            {
                return lens2.Priority.CompareTo(lens1.Priority);
            });

            normalizedZoom = CameraZoomLenses[0].ZoomAmountNormalized;
        }

        normalizedZoom = Mathf.Clamp(normalizedZoom, -1, 1);

        float zoomScale = 1;

        if (normalizedZoom > 0)
        {
            zoomScale = normalizedZoom.Remap(0, 1, 1, maxZoomInAmount);
        }
        else if (normalizedZoom < 0)
        {
            zoomScale = normalizedZoom.Remap(0, -1, 1, maxZoomOutAmount);
        }

        controlHandle.transform.localScale = new Vector3(zoomScale, zoomScale, 1);
    }

    /// <summary>
    /// Finishing the returned lens removes it, and the camera falls back to the next-highest pivot
    /// lens or to angle 0.
    /// </summary>
    public Lens RequestPivotLeftLens(float priority)
    {
        Initialize();

        EnvironmentCameraPivotLens pivotLens = new EnvironmentCameraPivotLens(pivotAmount, priority);
        CameraPivotLenses.Add(pivotLens);

        pivotLens.Always(() =>
                         {
                             CameraPivotLenses.Remove(pivotLens);
                             UpdatePivot();
                         });

        UpdatePivot();

        return pivotLens;
    }

    public Lens RequestPivotRightLens(float priority)
    {
        Initialize();

        EnvironmentCameraPivotLens pivotLens = new EnvironmentCameraPivotLens(-pivotAmount, priority);
        CameraPivotLenses.Add(pivotLens);

        pivotLens.Always(() =>
                         {
                             CameraPivotLenses.Remove(pivotLens);
                             UpdatePivot();
                         });

        UpdatePivot();

        return pivotLens;
    }

    /// <summary>
    /// Returns the concrete lens type so the caller can change ZoomAmountNormalized later. The
    /// change subscription recomputes the zoom live, and it is removed when the lens finishes.
    /// </summary>
    public EnvironmentCameraZoomLens RequestZoomLens(float priority, float zoomAmountNormalized)
    {
        Initialize();

        EnvironmentCameraZoomLens zoomLens = new EnvironmentCameraZoomLens(zoomAmountNormalized, priority);
        CameraZoomLenses.Add(zoomLens);

        zoomLens.ObservableZoomAmountNormalized.OnValueChanged += UpdateZoom;
        zoomLens.Always(() =>
                        {
                            CameraZoomLenses.Remove(zoomLens);
                            zoomLens.ObservableZoomAmountNormalized.OnValueChanged -= UpdateZoom;
                            UpdateZoom();
                        });

        UpdateZoom();

        return zoomLens;
    }

    /// <summary>
    /// Fixed at -1, fully zoomed out. The caller only gets a Lens, so there is no value change to
    /// listen for.
    /// </summary>
    public Lens RequestZoomOutLens(float priority)
    {
        Initialize();

        EnvironmentCameraZoomLens zoomLens = new EnvironmentCameraZoomLens(-1f, priority);
        CameraZoomLenses.Add(zoomLens);
        zoomLens.Always(() =>
                        {
                            CameraZoomLenses.Remove(zoomLens);
                            UpdateZoom();
                        });

        UpdateZoom();

        return zoomLens;
    }

    /// <summary>
    /// Fixed at +1, fully zoomed in. Finishing it recomputes the zoom from the remaining lenses.
    /// </summary>
    public Lens RequestZoomInLens(float priority)
    {
        Initialize();

        EnvironmentCameraZoomLens zoomLens = new EnvironmentCameraZoomLens(1f, priority);
        CameraZoomLenses.Add(zoomLens);
        zoomLens.Always(() =>
                        {
                            CameraZoomLenses.Remove(zoomLens);
                            UpdateZoom();
                        });

        UpdateZoom();

        return zoomLens;
    }
}
