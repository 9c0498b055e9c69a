/*
 * Points the camera from a pose that other code sets directly. Initialized sets a zero capture
 * diagonal and an aspect of 1, requests an override handle from the injected camera handler and
 * makes itself the handle's target, so the handler reads the pose through TargetInfo. The
 * Reposition methods then rewrite that pose.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using DALRARA.SwitchBlade.CameraTools;

public class DollyCamera : SwitchBladeInitializableBehaviour, ICameraTargetInfoSource
{
	#region Public Inspector Fields
	#endregion

	#region Nonpublic Inspector Fields
	[SerializeField] private int offsetLayer;
	[SerializeField] private float priority;
	#endregion
	
	#region SwitchBlade injected fields
	[SwitchBladeInject] private ICameraConfig cameraConfig;
	[SwitchBladeInject] private ICameraHandlerSource cameraHandlerSource;
	#endregion

	#region Private fields
	private CameraOverrideHandle overrideHandle;
	private CameraTargetInfo targetInfo;
	#endregion

	#region Properties
	CameraTargetInfo ICameraTargetInfoSource.TargetInfo { get { return targetInfo; } }
	#endregion
	
	#region Overrides
	protected override void Initialized()
	{
		targetInfo.CaptureDiagonal = 0f;
		targetInfo.CaptureAspect = 1f;

		UpdateTargetInfo();

		// A non-negative layer such as 0 requests an offset override on that layer, and a negative
		// value requests a plain override.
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
	#endregion

	#region Public API routines
	public void RepositionAndLookAlong(Vector3 pos, Vector3 viewDir, float rollDegrees)
	{
		// Roll degrees are ignored for now.
		Quaternion rotation = Quaternion.LookRotation(viewDir, Vector3.up);
		
		targetInfo.CaptureEulers = rotation.eulerAngles;
		targetInfo.CapturePosition = pos;
	}

	public void RepositionAndLookAt(Vector3 pos, Vector3 lookAtPos)
	{
		// When the two points coincide the direction is zero, and Unity's LookRotation then
		// returns the identity rotation.
		Vector3 viewDir = (lookAtPos - pos).normalized;

		Quaternion rotation = Quaternion.LookRotation(viewDir);
		targetInfo.CaptureEulers = rotation.eulerAngles;
		targetInfo.CapturePosition = pos;
	}
	#endregion

	#region Private routines
	private void UpdateTargetInfo()
	{
	}
	#endregion
}
