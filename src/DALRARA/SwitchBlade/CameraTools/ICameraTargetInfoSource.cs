/*
 * Source of a CameraTargetInfo struct, which is returned by value.
 */
using UnityEngine;

namespace DALRARA.SwitchBlade.CameraTools
{
    public interface ICameraTargetInfoSource
    {
        CameraTargetInfo TargetInfo { get; }
    }
}
