/*
 * Smoothing time and velocity cap for one dimension of camera motion.
 */
namespace DALRARA.SwitchBlade.CameraTools
{
    public interface ICameraConfigDimension
    {
        float SmoothTime { get; }

        float MaxVelocity { get; }
    }
}
