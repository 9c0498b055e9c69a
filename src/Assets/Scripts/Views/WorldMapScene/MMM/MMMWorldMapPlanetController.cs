using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

public class MMMWorldMapPlanetController : SwitchBladeInitializableBehaviour
{
	private const float kDefaultOrbitDegrees = 60.0f;

	[SwitchBladeInject]
	private IWorldMapCameraHandleProvider cameraHandles;

	[SerializeField]
	private ZoneBackground zoneBackground;

	public MMMMapZone CurrentZone { get; private set; }
	public float CurrentT { get; private set; }

	public IPromise EnterZone(MMMMapZone zone, float t, bool fromBeginning)
	{
		Initialize();
		CurrentZone = zone;
		OrbitTo(t);
		return new Deferred().Resolve();
	}

	public void OrbitTo(float t)
	{
		Initialize();
		CurrentT = Mathf.Clamp01(t);
		float degrees = (zoneBackground != null ? zoneBackground.OrbitRotationDegrees : kDefaultOrbitDegrees) * CurrentT;
		cameraHandles.PlanetaryCameraHandle.OrbitTo(degrees);
		cameraHandles.PlanetaryFocusCameraHandle.OrbitTo(degrees);
	}

	public void Focus(Deferred<NodeDeselectionReason> selectedPromise)
	{
		Initialize();
		GameObject focusHandle = cameraHandles.PlanetaryFocusCameraHandle.gameObject;
		focusHandle.SetActive(true);
		selectedPromise.Always(() =>
		{
			if (focusHandle != null)
			{
				focusHandle.SetActive(false);
			}
		});
	}
}
