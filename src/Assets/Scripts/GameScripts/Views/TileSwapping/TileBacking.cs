/*
 * On initialization, points the canvas's world camera at the camera supplied for the match view.
 */
using UnityEngine;
using DALRARA.SwitchBlade;

public class TileBacking : SwitchBladeInitializableBehaviour {

	[SwitchBladeInject]
	private MatchCameraProvider cameraProvider;

	[SerializeField]
	private Canvas Canvas;

	protected override void Initialized()
	{
		Canvas.worldCamera = cameraProvider.MatchCamera;
	}
}
