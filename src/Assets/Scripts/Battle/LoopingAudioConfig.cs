using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Plays a looping audio clip from when the component is enabled until it is disabled
/// </summary>
public class LoopingAudioConfig : SwitchBladeInitializableBehaviour
{
    public AudioClip audioClip;
    public AudioMixerGroup audioMixerGroup;

    private DALRARA.SwitchBlade.Util.Lenses.Lens lens;
    [SwitchBladeInject]
    private AudioPlayer audioPlayer;

    protected override void OnEnable()
    {
        // A loop still open from an earlier enable is finished before another starts, so one loop
        // plays per component.
        if (lens != null &&
            lens.IsFinished == false)
        {
            lens.Finish();
        }

        // The loop lasts until OnDisable finishes this lens.
        lens = audioPlayer.PlayLoopingClip(audioClip, audioMixerGroup);
    }

    public void OnDisable()
    {
        if (lens != null &&
            lens.IsFinished == false)
        {
            lens.Finish();
        }
    }
}
