/*
 * Gives access to a CameraHandler instance.
 */
namespace DALRARA.SwitchBlade.CameraTools
{
    public interface ICameraHandlerSource
    {
        CameraHandler CameraHandler { get; }
    }
}
