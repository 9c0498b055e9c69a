using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using UnityEngine.Audio;

public class AudioPlayer : SwitchBladeBehaviour
{
	private readonly Dictionary<AudioMixerGroup, AudioSource> groupSources = new Dictionary<AudioMixerGroup, AudioSource> ();
	private readonly Dictionary<AudioSource, AudioMixerGroup> loopingSources = new Dictionary<AudioSource, AudioMixerGroup> ();
	private readonly LensManager<Lens> gameplayMutes = new LensManager<Lens> ();
	private readonly LensManager<Lens> musicMutes = new LensManager<Lens> ();
	private AudioSource musicSource;

	private AudioSource MusicSource {
		get {
			if (musicSource == null) {
				musicSource = AddSource ("Music");
				UpdateVolumes ();
			}
			return musicSource;
		}
	}

	private AudioSource SourceFor (AudioMixerGroup group)
	{
		AudioSource source;
		if (!groupSources.TryGetValue (group, out source)) {
			source = AddSource (group.ToString ());
			groupSources [group] = source;
			UpdateVolumes ();
		}
		return source;
	}

	private AudioSource AddSource (string mixerGroup)
	{
		var source = gameObject.AddComponent<AudioSource> ();
		source.outputAudioMixerGroup = ((AudioMixer)Resources.Load ("Audio/MainMixer")).FindMatchingGroups (mixerGroup) [0];
		return source;
	}

	public void PlayClip (AudioClip clip, AudioMixerGroup group)
	{
		if (clip != null) {
			SourceFor (group).PlayOneShot (clip);
		}
	}

	public Lens PlayLoopingClip (AudioClip clip, AudioMixerGroup group)
	{
		var source = AddSource (group.ToString ());
		source.clip = clip;
		source.loop = true;
		loopingSources [source] = group;
		UpdateVolumes ();
		source.Play ();

		var lens = new Lens ();
		lens.Always (() => {
			loopingSources.Remove (source);
			if (source != null) {
				source.Stop ();
				Destroy (source);
			}
		});
		return lens;
	}

	public void PlayMusic (AudioClip clip, bool loop)
	{
		MusicSource.Stop ();
		MusicSource.clip = clip;
		MusicSource.loop = loop;
		MusicSource.Play ();
	}

	public Lens RequestGameplayMuteLens ()
	{
		return MuteLens (gameplayMutes);
	}

	public Lens RequestBackgroudMusicMuteLens ()
	{
		return MuteLens (musicMutes);
	}

	private Lens MuteLens (LensManager<Lens> mutes)
	{
		var lens = mutes.CreateLens ();
		lens.Always (UpdateVolumes);
		UpdateVolumes ();
		return lens;
	}

	private void UpdateVolumes ()
	{
		foreach (var pair in groupSources) {
			pair.Value.volume = VolumeFor (pair.Key);
		}
		foreach (var pair in loopingSources) {
			pair.Key.volume = VolumeFor (pair.Value);
		}
		if (musicSource != null) {
			musicSource.volume = musicMutes.AnyLensesExist () ? 0f : 1f;
		}
	}

	private float VolumeFor (AudioMixerGroup group)
	{
		return group == AudioMixerGroup.Gameplay && gameplayMutes.AnyLensesExist () ? 0f : 1f;
	}
}
