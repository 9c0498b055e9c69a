/*
 * Snapshot of a camera target: position, Euler rotation, aspect, diagonal size, and whether it
 * applies additively.
 */
using UnityEngine;

namespace DALRARA.SwitchBlade.CameraTools
{
    public struct CameraTargetInfo
    {
        public Vector3 CapturePosition;
        public Vector3 CaptureEulers;
        public float CaptureAspect;
        public float CaptureDiagonal;
        public bool IsAdditive;
    }
}
