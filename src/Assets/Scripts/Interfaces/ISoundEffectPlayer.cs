/*
 * Plays a given audio clip as a sound effect.
 */
using UnityEngine;

public interface ISoundEffectPlayer
{
    void PlaySoundEffect(AudioClip clip);
}
