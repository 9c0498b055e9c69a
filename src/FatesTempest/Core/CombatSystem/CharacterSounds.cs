/*
 * Plays one of two clips on the gameplay mixer group each time the mayhem state changes,
 * subscribing once in Initialized.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class CharacterSounds : SwitchBladeInitializableBehaviour
{
	[SerializeField]
	private AudioClip enterMayhemModeAudio;

	[SerializeField]
	private AudioClip exitMayhemModeAudio;

	[SwitchBladeInject]
	private AudioPlayer audioPlayer;

	[SwitchBladeInject]
	private IMayhemSystemInformation mayhemSystem;

	protected override void Initialized()
	{
		base.Initialized();
		mayhemSystem.GetMayhemState().OnValueChanged += MayhemSystem_OnValueChanged;
	}

	private void MayhemSystem_OnValueChanged()
	{
		// Any state other than ON, not only a distinct off value, plays the exit clip.
		if (mayhemSystem.GetMayhemState().Current == MayhemState.ON)
		{
			audioPlayer.PlayClip(enterMayhemModeAudio, AudioMixerGroup.Gameplay);
		}
		else
		{
			audioPlayer.PlayClip(exitMayhemModeAudio, AudioMixerGroup.Gameplay);
		}
	}
}
