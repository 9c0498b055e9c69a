using System.Collections;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

public class MMMWorldMapPlanetController : SwitchBladeInitializableBehaviour
{
	private const float kDefaultOrbitDegrees = 60.0f;

	[SwitchBladeInject]
	private IWorldMapCameraHandleProvider cameraHandles;

	[SwitchBladeInject]
	private WorldMapSettingsScriptable settings;

	[SerializeField]
	private ZoneBackground zoneBackground;

	public IPromise EnterZone(MMMMapZone zone, float t, bool fromBeginning)
	{
		Initialize();
		var transition = new Deferred();
		StartCoroutine(TransitionIn(fromBeginning ? 1.0f - t : t, t, transition));
		return transition;
	}

	private IEnumerator TransitionIn(float fromT, float toT, Deferred transition)
	{
		float seconds = settings.PlanetTransitionInSeconds;
		for (float elapsed = 0.0f; elapsed < seconds; elapsed += Time.deltaTime)
		{
			float eased = settings.PlanetTransitionInEaseCurve != null ? settings.PlanetTransitionInEaseCurve.Evaluate(elapsed / seconds) : elapsed / seconds;
			OrbitTo(Mathf.Lerp(fromT, toT, eased));
			yield return null;
		}
		OrbitTo(toT);
		transition.Resolve();
	}

	public void OrbitTo(float t)
	{
		Initialize();
		float degrees = (zoneBackground != null ? zoneBackground.OrbitRotationDegrees : kDefaultOrbitDegrees) * Mathf.Clamp01(t);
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
