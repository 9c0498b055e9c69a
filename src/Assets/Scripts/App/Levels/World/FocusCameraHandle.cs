/*
 * Frames the camera on a RectTransform placed in the world. While enabled, it holds a camera
 * override handle whose target is itself. The handler reads TargetInfo, which UpdateTargetInfo
 * derives from the rect's size, rotation and world corners. FocusOn moves and turns the rect and
 * refreshes that info, and OnDisable finishes the handle and drops it.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using DALRARA.SwitchBlade.CameraTools;

public class FocusCameraHandle : SwitchBladeInitializableBehaviour, ICameraTargetInfoSource
{
	#region Public Inspector Fields
	#endregion

	#region Nonpublic Inspector Fields
	[SerializeField] private RectTransform viewRect;
	[SerializeField] private int offsetLayer;
	[SerializeField] private float priority;
	[SerializeField] private bool isAdditive;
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
		if (isActiveAndEnabled)
		{
			InitializedThenEnabled();
		}
	}
	
	protected override void InitializedThenEnabled()
	{
		ReconfigureHandle();
	}
	
	void OnDisable()
	{
		DestroyHandle();
	}
	#endregion

	#region Public API routines
	public void FocusOn(Vector3 worldFocalPos, Vector3 viewDir)
	{
		if(viewRect != null)
		{
			viewRect.transform.position = worldFocalPos;
			viewRect.transform.forward = viewDir.normalized;
			UpdateTargetInfo();
		}
	}
	#endregion
	
	#region Private routines
	private void DestroyHandle()
	{
		if (overrideHandle != null)
		{
			overrideHandle.Finish();
			// Clearing the field lets DestroyHandle run again without finishing the same handle
			// twice.
			overrideHandle = null;
		}
	}
	
	protected void ReconfigureHandle()
	{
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
		
		// Recomputes the target info so the new handle starts from the rect's current placement.
		UpdateTargetInfo();
	}

	private void UpdateTargetInfo()
	{
		if (viewRect == null)
		{
			targetInfo.CaptureAspect = 1f;
			targetInfo.CaptureDiagonal = 0f;
			targetInfo.CaptureEulers = Vector3.zero;
			targetInfo.CapturePosition = Vector3.zero;
		} else {
			Vector3[] corners = new Vector3[4];
			viewRect.GetWorldCorners(corners);
			Vector3 worldUL = corners[0];
			Vector3 worldLR = corners[2];

			// Aspect and diagonal use the rect's local size: a 16 by 9 rect gives an aspect of
			// 16/9 ≈ 1.78 and a diagonal of √(256 + 81) ≈ 18.36.
			targetInfo.CaptureAspect = viewRect.rect.width / viewRect.rect.height;
			targetInfo.CaptureDiagonal = Mathf.Sqrt(viewRect.rect.width * viewRect.rect.width + viewRect.rect.height * viewRect.rect.height);
			targetInfo.CaptureEulers = viewRect.transform.rotation.eulerAngles;
			// Corners 0 and 2 are diagonally opposite, so their midpoint is the rect's centre in
			// world space.
			targetInfo.CapturePosition = Vector3.Lerp(worldLR, worldUL, 0.5f);
		}
		
		targetInfo.IsAdditive = isAdditive;
	}
	#endregion
}
