// Stand-in for UnityEngine's AudioSource and AudioListener and UnityEngine.Audio's mixer types: playback state, mixer values and groups are kept, no sound is made.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : ScriptableObject
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();

        // The mixer's groups by path ("Master/Music"), each with the exposed parameter on its volume, if any.
        [System.Serializable]
        private class GroupData
        {
            public string m_Path;
            public string m_VolumeParameter;
        }

        [SerializeField]
        private List<GroupData> m_Groups;
        private List<AudioMixerGroup> groups;

        public AudioMixerSnapshot activeSnapshot { get; private set; }

        public bool SetFloat(string name, float value)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name ?? string.Empty, out value);
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (groups == null)
            {
                groups = (m_Groups ?? new List<GroupData>()).Select(g => new AudioMixerGroup { name = g.m_Path.Split('/').Last(), audioMixer = this, path = g.m_Path, volumeParameter = g.m_VolumeParameter }).ToList();
            }
            return groups.Where(g => g.path.Contains(subPath)).ToArray();
        }

        // The gain a group's output goes through: its own volume and those of the groups above it, -80 dB being silence.
        internal float Gain(AudioMixerGroup group)
        {
            float gain = 1f;
            foreach (AudioMixerGroup g in groups.Where(g => group.path == g.path || group.path.StartsWith(g.path + "/")))
            {
                float decibels;
                if (g.volumeParameter != null && GetFloat(g.volumeParameter, out decibels))
                {
                    gain *= decibels <= -80f ? 0f : Mathf.Pow(10f, decibels / 20f);
                }
            }
            return gain;
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            AudioMixerSnapshot snapshot;
            if (!snapshots.TryGetValue(name, out snapshot))
            {
                snapshot = new AudioMixerSnapshot { name = name, audioMixer = this };
                snapshots[name] = snapshot;
            }
            return snapshot;
        }

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            AudioMixerSnapshot heaviest = null;
            float best = float.MinValue;
            for (int i = 0; i < snapshots.Length; i++)
            {
                float weight = weights != null && i < weights.Length ? weights[i] : 0f;
                if (snapshots[i] != null && weight > best)
                {
                    best = weight;
                    heaviest = snapshots[i];
                }
            }
            if (heaviest != null)
            {
                activeSnapshot = heaviest;
            }
        }

        internal void Activate(AudioMixerSnapshot snapshot)
        {
            activeSnapshot = snapshot;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
        internal string path;
        internal string volumeParameter;
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; set; }

        public void TransitionTo(float timeToReach)
        {
            if (audioMixer != null)
            {
                audioMixer.Activate(this);
            }
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Audio;

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;

        [SerializeField]
        private float m_Volume = 1f;

        [SerializeField]
        private float m_Pitch = 1f;

        [SerializeField]
        private bool m_Loop;

        [SerializeField]
        private AudioMixerGroup m_OutputAudioMixerGroup;

        private bool playing;
        private float position;
        private float lastSample;
        private readonly List<float> oneShotEnds = new List<float>();

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_OutputAudioMixerGroup; }
            set { m_OutputAudioMixerGroup = value; }
        }

        // The volume heard: the source's own, through its mixer group.
        public float audibleVolume
        {
            get { return m_OutputAudioMixerGroup == null ? m_Volume : m_Volume * m_OutputAudioMixerGroup.audioMixer.Gain(m_OutputAudioMixerGroup); }
        }

        public bool isPlaying
        {
            get
            {
                Sample();
                oneShotEnds.RemoveAll(end => end <= Time.time);
                return playing || oneShotEnds.Count > 0;
            }
        }

        public void Play()
        {
            playing = m_Clip != null;
            position = 0f;
            lastSample = Time.time;
        }

        public void Stop()
        {
            playing = false;
            position = 0f;
            oneShotEnds.Clear();
        }

        public void Pause()
        {
            Sample();
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null)
            {
                oneShotEnds.Add(Time.time + clip.length / Mathf.Max(Mathf.Abs(m_Pitch), 0.0001f));
            }
        }

        private void Sample()
        {
            float now = Time.time;
            if (playing)
            {
                position += (now - lastSample) * Mathf.Abs(m_Pitch);
                float length = m_Clip == null ? 0f : m_Clip.length;
                if (position >= length)
                {
                    if (m_Loop && length > 0f)
                    {
                        position %= length;
                    }
                    else
                    {
                        playing = false;
                        position = 0f;
                    }
                }
            }
            lastSample = now;
        }
    }
}
