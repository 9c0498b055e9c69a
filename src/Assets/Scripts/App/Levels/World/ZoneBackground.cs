/*
 * Holds a zone's background settings edited in the inspector: an optional looping sound, the total
 * camera orbit angle, and two curves for camera height and horizontal distance over a progress
 * value t. The serializable subclass below gives ObjectResource a concrete type for referencing a
 * ZoneBackground.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.CameraTools;
using DALRARA.SwitchBlade.EasingTools;
using UnityEngine;

/// <summary>
/// Indicates information about the zone background to pushing code.
/// </summary>
public class ZoneBackground : SwitchBladeInitializableBehaviour
{
    [SerializeField]
    [Tooltip("If supplied, this audio clip will be played looping while in this zone.")]
    private AudioClip soundBackgroundLooping;

    [SerializeField]
    [Tooltip("The amount the camera will rotate around the background composition when scrolling the nodes from beginning to end.")]
    private float orbitRotationDegrees = 60.0f;
    
    /// <summary>
    /// The default curve is flat at 0, so the height stays at the origin's until the curve is
    /// edited.
    /// </summary>
    [SerializeField]
    [Tooltip("The amount to displace the camera vertically, from the origin, while scrolling the nodes from beginning to end. Value is multipled by 3, for convenience.")]
    private AnimationCurve orbitCamHeight = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));

    /// <summary>
    /// The default curve is flat at 1, which keeps the standard distance at every t.
    /// </summary>
    [SerializeField]
    [Tooltip("The distance the camera should be from the center of the composition, while scrolling the nodes from beginning to end. A value of 0 means the camera will be right inside the composition, a value of 1 means the camera will be a standard distance away from the composition. Value can be greater than 1, as well.")]
    private AnimationCurve orbitCamHorizontalDistance = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));

    public float OrbitRotationDegrees { get { return orbitRotationDegrees; } }
        
    #region Public Methods
    /// <summary>
    /// Clamping means t = -0.2 reads the curve at 0 and t = 1.4 reads it at 1, so keys outside 0..1
    /// are never reached through these getters.
    /// </summary>
    public float OrbitCameraHeightForT(float t)
    {
        return orbitCamHeight.Evaluate(Mathf.Clamp01(t));
    }
    
    public float OrbitCameraHorizontalDistanceForT(float t)
    {
        return orbitCamHorizontalDistance.Evaluate(Mathf.Clamp01(t));
    }
    #endregion

    public AudioClip SoundBackgroundLooping
    {
        get { return soundBackgroundLooping; }
    }
}

[System.Serializable]
public class ObjectResource_ZoneBackground : ObjectResource<ZoneBackground>
{

}
