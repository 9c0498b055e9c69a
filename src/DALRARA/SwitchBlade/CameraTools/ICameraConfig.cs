/*
 * Camera handling settings: smoothing limits for moving, zooming and rotating, time-scale
 * handling, and flags for how it interacts with other offset layers.
 */
namespace DALRARA.SwitchBlade.CameraTools
{
    public interface ICameraConfig
    {
        ICameraConfigDimension Move { get; }

        ICameraConfigDimension Zoom { get; }

        ICameraConfigDimension Rotate { get; }

        bool IgnoreTimeScaling { get; }

        bool AdjustToPreviousLayers { get; }

        bool ShiftBeneathSubsequentLayers { get; }
    }
}
