// Stand-in for the Unity engine: the legacy Animation component keeps its clips and the state last
// played; a clip plays for its length on scaled time unless it loops.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0 }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f, time, weight;
        public int layer;
        public bool enabled;
        public WrapMode wrapMode;
        public float length => clip != null ? clip.length : 0f;
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public WrapMode wrapMode;
        readonly List<AnimationState> states = new List<AnimationState>();
        AnimationState playing;
        float startedAt;

        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
        public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
        }

        /// <summary>The state now playing, or null when it has run its length (a looping clip never ends).</summary>
        AnimationState Current
        {
            get
            {
                if (playing == null) return null;
                WrapMode mode = playing.wrapMode != WrapMode.Default ? playing.wrapMode : wrapMode;
                bool loops = mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever;
                // A speed of 0 counts as 1, so the state still ends after its length; in Unity it
                // would hold.
                float speed = Math.Abs(playing.speed) > 0 ? Math.Abs(playing.speed) : 1;
                if (!loops && (Time.time - startedAt) * speed > playing.length) { playing.enabled = false; playing = null; }
                return playing;
            }
        }
        public bool isPlaying => Current != null;
        public bool IsPlaying(string name) => Current?.name == name;

        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState state = this[name];
            if (state == null && clip != null && clip.name == name) { AddClip(clip, name); state = this[name]; }
            if (state == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
            if (playing != null) playing.enabled = false;
            playing = state;
            state.enabled = true;
            // Play always rewinds here, even a state that is already playing; Unity leaves an
            // animation that is already playing where it is.
            state.time = 0;
            state.weight = 1;
            startedAt = Time.time;
            return true;
        }
        /// <summary>
        /// There is no fade: fadeLength is ignored and the state starts at once, as Play does,
        /// while Unity blends over fadeLength.
        /// </summary>
        public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(name, mode);
        public void Stop() { if (playing != null) playing.enabled = false; playing = null; }
    }
}
