// Stand-in for the Unity engine: audio. Nothing sounds; an AudioSource keeps its settings and knows
// from its clip's length and the unscaled clock (audio ignores timeScale) whether it still plays.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public class AudioSource : Behaviour, IActivation
    {
        public AudioClip clip;
        public float volume = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f;
        public bool loop, playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;
        /// <summary>The clip last given to PlayOneShot: what the stand-in heard.</summary>
        public AudioClip lastOneShotClip { get; private set; }

        bool playing, paused;
        float startPosition, startedAt, pausedPosition, oneShotsEnd;
        float pitchValue = 1f;

        static float Now => Time.unscaledTime;
        float Length => clip != null ? clip.length : 0f;
        /// <summary>Seconds of the clip played since Play, pitch included, before wrapping.</summary>
        float Position => paused ? pausedPosition : startPosition + (Now - startedAt) * Math.Abs(pitchValue);

        public float pitch
        {
            get { return pitchValue; }
            set { startPosition = Position; startedAt = Now; pitchValue = value; }
        }
        public bool isPlaying => isActiveAndEnabled && !paused && ((playing && clip != null && (loop || Position < Length)) || Now < oneShotsEnd);

        public void Play()
        {
            playing = clip != null;
            paused = false;
            startPosition = 0;
            startedAt = Now;
        }
        public void Stop() { playing = paused = false; oneShotsEnd = 0; }
        public void Pause()
        {
            if (!isPlaying) return;
            pausedPosition = Position;
            paused = true;
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            lastOneShotClip = clip;
            float rate = Math.Abs(pitchValue);
            oneShotsEnd = Math.Max(oneShotsEnd, rate > 0 ? Now + clip.length / rate : float.PositiveInfinity);
        }

        /// <summary>Plays clip at position on a new object, removed once the clip has played, as the engine does.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        /// <summary>A source starts silent each time its object becomes active, and plays its clip if playOnAwake.</summary>
        void IActivation.Activated()
        {
            Stop();
            if (playOnAwake && enabled && clip != null) Play();
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// A mixer asset: its groups (paths under "Master"), its snapshots and its exposed parameters are
    /// given when it is made, as the mixer window would have set them up.
    /// </summary>
    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public AudioMixer(string name, string[] groupPaths, string[] snapshotNames, params string[] exposedParameters)
        {
            this.name = name;
            foreach (string p in new[] { "Master" }.Concat(groupPaths ?? new string[0]))
            {
                string path = p == "Master" || p.StartsWith("Master/") ? p : "Master/" + p;
                if (groups.Any(g => g.path == path)) continue;
                groups.Add(new AudioMixerGroup { name = path.Substring(path.LastIndexOf('/') + 1), path = path });
            }
            foreach (string s in snapshotNames ?? new string[0]) snapshots.Add(new AudioMixerSnapshot { name = s, audioMixer = this });
            activeSnapshot = snapshots.FirstOrDefault();
            foreach (string e in exposedParameters) parameters[e] = 0f;
        }

        /// <summary>The snapshot last transitioned to.</summary>
        public AudioMixerSnapshot activeSnapshot { get; internal set; }

        /// <summary>False, and nothing set, when the parameter is not exposed.</summary>
        public bool SetFloat(string name, float value)
        {
            if (!parameters.ContainsKey(name)) return false;
            parameters[name] = value;
            return true;
        }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => groups.Where(g => g.path.Contains(subPath)).ToArray();
        public AudioMixerSnapshot FindSnapshot(string name) => snapshots.FirstOrDefault(s => s.name == name);
    }

    public class AudioMixerGroup : Object
    {
        internal string path;
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        public void TransitionTo(float timeToReach) { audioMixer.activeSnapshot = this; }
    }
}
