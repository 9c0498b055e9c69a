using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.CameraTools;
using UnityEngine;

public class RectTransformCameraOverrideHandle : SwitchBladeInitializableBehaviour
{
    [SerializeField] private RectTransform targetRectTransform;
    [SerializeField] private int offsetLayer = -1;
    [SerializeField] private float priority;

    [SwitchBladeInject] private ICameraConfig cameraConfig;
    [SwitchBladeInject] private ICameraHandlerSource cameraHandlerSource;

    private RectTransformCameraTarget target;
    private CameraOverrideHandle overrideHandle;

    public RectTransform rectTransform
    {
        get { return targetRectTransform; }
        set { SetRectTransformTarget(value); }
    }

    protected override void Initialized()
    {
        target = gameObject.AddComponent<RectTransformCameraTarget>();
        target.SetRectTransformTarget(targetRectTransform);
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        ReleaseHandle();
        overrideHandle = offsetLayer >= 0 ? cameraHandlerSource.CameraHandler.RequestOffsetOverride(offsetLayer) : cameraHandlerSource.CameraHandler.RequestOverride();
        overrideHandle.Priority = priority;
        overrideHandle.Config = cameraConfig;
        overrideHandle.Target = target;
    }

    void OnDisable()
    {
        ReleaseHandle();
    }

    public void SetRectTransformTarget(RectTransform rectTransform)
    {
        Initialize();
        targetRectTransform = rectTransform;
        target.SetRectTransformTarget(rectTransform);
    }

    public void ShiftTo()
    {
        Initialize();
        cameraHandlerSource.CameraHandler.ShiftTo(target.TargetInfo, offsetLayer >= 0 ? offsetLayer : (int?)null);
    }

    private void ReleaseHandle()
    {
        if (overrideHandle != null)
        {
            overrideHandle.Finish();
            overrideHandle = null;
        }
    }
}
