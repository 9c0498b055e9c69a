/*
 * When dispatched, shakes the camera through the injected shake manager with a normalized
 * intensity and a duration, 0.3 and 0.2 by default.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
public class OnActionShakeCamera : MonoBehaviour, IActionResponder {
    [SerializeField]
    private float shakeIntensityNormalized = 0.3f;
    [SerializeField]
    private float duration = 0.2f;
    [SwitchBladeInject]
    private DALRARA.SwitchBlade.CameraTools.CameraShakeManager cameraShakeManager;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        cameraShakeManager.Shake(shakeIntensityNormalized, duration);
    }
}
