/*
 * Registers a camera override with the injected handler while enabled, and describes the area to
 * capture from a RectTransform. After enabling, it requests an offset override on offsetLayer or a
 * plain override. It then sets priority, config and itself as the target, and computes the target
 * info. Disabling finishes the handle. OrbitTo turns the rect about Y and refreshes the target
 * info.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.CameraTools;

public class WorldMapPlanetaryCamera : SwitchBladeInitializableBehaviour, ICameraTargetInfoSource
{
    [SwitchBladeInject]
    ICameraConfig cameraConfig;

    [SwitchBladeInject]
    ICameraHandlerSource cameraHandlerSource;

    [SerializeField]
    private RectTransform viewRect;

    [SerializeField]
    private int offsetLayer;

    [SerializeField]
    private float priority;

    private CameraTargetInfo targetInfo = new CameraTargetInfo();

    private CameraOverrideHandle overrideHandle;

    /// <summary>
    /// Relates camera to a specific area of the screen.
    /// </summary>
    public CameraTargetInfo TargetInfo
    {
        get { return targetInfo; }
    }

    protected override void Initialized()
    {
        if( isActiveAndEnabled )
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        ReconfigureHandle();
    }

    private void OnDisable()
    {
        DestroyHandle();
    }

    private void DestroyHandle()
    {
        if( overrideHandle != null )
        {
            overrideHandle.Finish();
            overrideHandle = null;
        }
    }

    protected void ReconfigureHandle()
    {
        // A negative offsetLayer selects a plain override instead of an offset one.
        if( offsetLayer >= 0 )
        {
            overrideHandle = cameraHandlerSource.CameraHandler.RequestOffsetOverride(offsetLayer);
        }
        else
        {
            overrideHandle = cameraHandlerSource.CameraHandler.RequestOverride();
        }

        overrideHandle.Priority = priority;
        overrideHandle.Config = cameraConfig;
        overrideHandle.Target = this;

        UpdateTargetInfo();
    }

    public void OrbitTo( float degrees )
    {
        Initialize();

        Vector3 eulers = viewRect.transform.eulerAngles;
        eulers.y = degrees;
        viewRect.transform.eulerAngles = eulers;

        UpdateTargetInfo();
    }

    private void UpdateTargetInfo()
    {
        Vector3[] corners = new Vector3[4];
        viewRect.GetWorldCorners(corners);

        Vector3 cornerBottomLeft = corners[0];
        Vector3 cornerTopRight = corners[2];

        // Example: a 16 by 9 rect gives an aspect of about 1.78 and a diagonal of about 18.36 in
        // the rect's local units; the position is the midpoint of the bottom-left and top-right
        // world corners, which is the rect's center.
        targetInfo.CaptureAspect = viewRect.rect.width / viewRect.rect.height;
        targetInfo.CaptureDiagonal = Mathf.Sqrt(viewRect.rect.width * viewRect.rect.width + viewRect.rect.height * viewRect.rect.height);
        targetInfo.CaptureEulers = viewRect.rotation.eulerAngles;
        targetInfo.CapturePosition = Vector3.Lerp(cornerTopRight, cornerBottomLeft, 0.5f);
    }
}
