using UnityEngine;

namespace DALRARA.SwitchBlade.CameraTools
{
    public class CameraConfigComponent : MonoBehaviour, ICameraConfig
    {
        [SerializeField] private float moveSmoothTime = 0.1f;
        [SerializeField] private float moveMaxVelocity = 1000f;
        [SerializeField] private float zoomSmoothTime = 0.1f;
        [SerializeField] private float zoomMaxVelocity = 1000f;
        [SerializeField] private float rotateSmoothTime = 0.1f;
        [SerializeField] private float rotateMaxVelocity = 1000f;
        [SerializeField] private bool ignoreTimeScaling;
        [SerializeField] private bool adjustToPreviousLayers;
        [SerializeField] private bool shiftBeneathSubsequentLayers;

        public ICameraConfigDimension Move { get { return new CameraConfigDimension(moveSmoothTime, moveMaxVelocity); } }
        public ICameraConfigDimension Zoom { get { return new CameraConfigDimension(zoomSmoothTime, zoomMaxVelocity); } }
        public ICameraConfigDimension Rotate { get { return new CameraConfigDimension(rotateSmoothTime, rotateMaxVelocity); } }
        public bool IgnoreTimeScaling { get { return ignoreTimeScaling; } }
        public bool AdjustToPreviousLayers { get { return adjustToPreviousLayers; } }
        public bool ShiftBeneathSubsequentLayers { get { return shiftBeneathSubsequentLayers; } }
    }
}
