/*
 * Holds tuned world map settings in an asset created from the World Map/Settings menu. These are
 * the planet transition-in duration and easing curve, the warp effect length, and the audio clips
 * for selecting a node, tapping a locked node, zone transitions and three transition arrows. Each
 * value is exposed through a read-only property.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

[CreateAssetMenu(menuName = "World Map/Settings")]
public class WorldMapSettingsScriptable : ScriptableObject
{
    [SerializeField]
    private AnimationCurve planetTransitionInEaseCurve;

    #region Sound Effects

    [Header("Sound Effects")]
    [SerializeField]
    private AudioClip soundSelectNode;
    [SerializeField]
    private AudioClip soundTapNodeLocked;
    [SerializeField]
    private AudioClip soundZoneTransition;
    [SerializeField]
    private AudioClip soundTransitionArrow1;
    [SerializeField]
    private AudioClip soundTransitionArrow2;
    [SerializeField]
    private AudioClip soundTransitionArrow3;

    #endregion

    [SerializeField]
    private float planetTransitionInSeconds = 0.75f;
    [SerializeField]
    private float warpEffectsSeconds = 0.6f;

    
    public float PlanetTransitionInSeconds
    {
        get { return planetTransitionInSeconds; }
    }

    public float WarpEffectSeconds
    {
        get { return warpEffectsSeconds; }
    }

    public AnimationCurve PlanetTransitionInEaseCurve
    {
        get { return planetTransitionInEaseCurve; }
    }

    public AudioClip SoundSelectNode
    {
        get { return soundSelectNode; }
    }

    public AudioClip SoundTapNodeLocked
    {
        get { return soundTapNodeLocked; }
    }

    public AudioClip SoundZoneTransition
    {
        get { return soundZoneTransition; }
    }

    public AudioClip SoundTransitionArrow1
    {
        get { return soundTransitionArrow1; }
    }

    public AudioClip SoundTransitionArrow2
    {
        get { return soundTransitionArrow2; }
    }

    public AudioClip SoundTransitionArrow3
    {
        get { return soundTransitionArrow3; }
    }
}
