/*
 * Exposes a RectTransform as a camera target. Each frame it turns the rect's center, size, aspect
 * and rotation into CameraTargetInfo, and on initialization it registers itself as the target of a
 * camera override handle. MoveBy, MoveTo and ZoomBy change the rect, and the target info follows.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.CameraTools;
using DALRARA.SwitchBlade.Debugging;
using UnityEngine;

public class InteractiveCamera : SwitchBladeInitializableBehaviour, ICameraTargetInfoSource
{
  public interface IInteractiveCameraConfig {
    ICameraConfig HandleConfig { get; }
    ICameraTargetInfoSource Target { get; }
    bool JumpToOnStart { get; }
    float Priority { get; }
    int? OffsetLayer { get; }
  }

  [SwitchBladeInject]
  private ICameraConfig cameraConfig;
  [SwitchBladeInject]
  private ICameraHandlerSource cameraHandlerSource;
  [SerializeField]
  private RectTransform viewRect;
  [SerializeField]
  private int offsetLayer;
  [SerializeField]
  private float priority;
  [SerializeField]
  private float minDiagonal = 1f;
  [SerializeField]
  private float maxDiagonal = 100f;
  private CameraOverrideHandle overrideHandle;

  private CameraTargetInfo targetInfo = default(CameraTargetInfo);

  CameraTargetInfo ICameraTargetInfoSource.TargetInfo
  {
    get
    {
      return targetInfo;
    }
  }

  protected override void Initialized()
  {
    UpdateTargetInfo();

    // A non-negative offsetLayer requests a layered offset override; a negative value requests a
    // plain override.
    if (offsetLayer >= 0)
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
  }

  void Update()
  {
    UpdateTargetInfo();
  }

  public void MoveBy(Vector3 deltaPos)
  {
    viewRect.transform.position += deltaPos;
    UpdateTargetInfo();
  }

  public void MoveTo(Vector3 pos)
  {
    viewRect.transform.position = pos;
    UpdateTargetInfo();
  }

  public void ZoomBy(float scaleFactor)
  {
    float originalDiagonal = Mathf.Sqrt((viewRect.rect.width * viewRect.rect.width) + (viewRect.rect.height * viewRect.rect.height));
    // The diagonal shrinks by scaleFactor and is then clamped: a 30 by 40 rect has diagonal 50,
    // and scaleFactor 0.2 gives 40, a ratio of 0.8. Negative factors enlarge the rect.
    float desiredDiagonal = originalDiagonal - (originalDiagonal * scaleFactor);

    desiredDiagonal = Mathf.Clamp(desiredDiagonal, minDiagonal, maxDiagonal);

    float sizeRatio = desiredDiagonal / originalDiagonal;

    // Both axes scale by one ratio, which keeps the aspect; UpdateTargetInfo is not called here,
    // so the next Update picks up the new size.
    viewRect.sizeDelta = new Vector2(
      viewRect.sizeDelta.x * sizeRatio,
      viewRect.sizeDelta.y * sizeRatio
    );
  }

  private void UpdateTargetInfo()
  {
    Vector3[] worldCorners = new Vector3[4];

    viewRect.GetWorldCorners(worldCorners);

    Vector3 topLeft = worldCorners[0];
    // GetWorldCorners fills the corners clockwise from bottom-left, so indices 0 and 2 are
    // opposite corners and their midpoint is the rect's center.
    Vector3 bottomRight = worldCorners[2];

    targetInfo.CaptureAspect = viewRect.rect.width / viewRect.rect.height;
    targetInfo.CaptureDiagonal = Mathf.Sqrt((viewRect.rect.width * viewRect.rect.width) + (viewRect.rect.height * viewRect.rect.height));
    targetInfo.CaptureEulers = viewRect.transform.rotation.eulerAngles;
    targetInfo.CapturePosition = Vector3.Lerp(bottomRight, topLeft, 0.5f);
  }
}
