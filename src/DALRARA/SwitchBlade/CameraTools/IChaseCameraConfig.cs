/*
 * Chase camera settings: handling config, target, a jump-on-start flag, a priority, and an
 * optional offset layer.
 */
namespace DALRARA.SwitchBlade.CameraTools
{
    public interface IChaseCameraConfig
    {
        ICameraConfig HandleConfig { get; }

        ICameraTargetInfoSource Target { get; }

        bool JumpToOnStart { get; }

        float Priority { get; }

        int? OffsetLayer { get; }
    }
}
