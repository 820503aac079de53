// Stand-in for the Unity engine: ParticleSystem (with the Unity 5 writable properties) and the legacy
// ParticleEmitter. Nothing is simulated one by one: the live particles are counted from what was
// emitted (rate over time, and bursts) and each particle's lifetime, on scaled time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Particles emitted from start to end at rate per second (or count at once), each living life seconds.</summary>
    [Serializable]
    sealed class ParticleBatch
    {
        public float start, end, rate, life;
        public int count;

        internal static float Alive(List<ParticleBatch> batches, float now)
        {
            batches.RemoveAll(b => now >= b.end + b.life);
            return batches.Sum(b => b.count > 0
                ? (now >= b.start && now - b.start < b.life ? b.count : 0)
                : b.rate * Math.Max(0, Math.Min(b.end, now) - Math.Max(b.start, now - b.life)));
        }

        /// <summary>Ends the open emission at now.</summary>
        internal static void Close(List<ParticleBatch> batches, float now)
        {
            foreach (ParticleBatch b in batches) if (b.count == 0 && b.end > now) b.end = Math.Max(b.start, now);
        }
    }

    public class ParticleSystem : Component, IActivation
    {
        public bool playOnAwake = true;
        public float duration = 5f, startSpeed = 5f, startSize = 1f;
        float rate = 10f, lifetime = 5f;
        bool emitting = true, looping = true, playing;
        float playStart, emitEnd;
        readonly List<ParticleBatch> batches = new List<ParticleBatch>();

        /// <summary>The system's own clock: scaled time.</summary>
        static float Now => Time.time;
        float Alive() => ParticleBatch.Alive(batches, Now);

        /// <summary>Closes the emission going on and opens one with the present settings.</summary>
        void Cut()
        {
            float now = Now;
            ParticleBatch.Close(batches, now);
            if (playing && emitting && rate > 0 && now < emitEnd) batches.Add(new ParticleBatch { start = now, end = emitEnd, rate = rate, life = lifetime });
        }

        public float emissionRate { get { return rate; } set { rate = value; Cut(); } }
        public bool enableEmission { get { return emitting; } set { emitting = value; Cut(); } }
        public float startLifetime { get { return lifetime; } set { lifetime = value; Cut(); } }
        /// <summary>Turned off while playing, the system ends with the cycle it is in.</summary>
        public bool loop
        {
            get { return looping; }
            set
            {
                looping = value;
                if (!isPlaying) return;
                float cycles = duration > 0 ? Math.Max(1, (float)Math.Ceiling((Now - playStart) / duration)) : 0;
                emitEnd = value ? float.PositiveInfinity : playStart + duration * cycles;
                Cut();
            }
        }

        /// <summary>Playing from Play until Stop, or, not looping, until the last particle emitted in its duration dies.</summary>
        public bool isPlaying
        {
            get
            {
                if (playing && Now >= emitEnd && Alive() <= 0) playing = false;
                return playing;
            }
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren) =>
            withChildren ? new[] { this }.Concat(GetComponentsInChildren<ParticleSystem>().Where(p => p != this)).ToList() : new List<ParticleSystem> { this };

        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) ps.Begin(); }
        void Begin()
        {
            if (isPlaying) return;
            playing = true;
            playStart = Now;
            emitEnd = looping ? float.PositiveInfinity : playStart + duration;
            Cut();
        }

        /// <summary>Stops emitting; the particles out live on.</summary>
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.playing = false;
                ps.Cut();
            }
        }

        /// <summary>Whether it still plays or has live particles (withChildren: or any child system does).</summary>
        public bool IsAlive(bool withChildren) => Systems(withChildren).Any(ps => ps.isPlaying || ps.Alive() > 0);

        void IActivation.Activated()
        {
            playing = false;
            batches.Clear();
            if (playOnAwake) Begin();
        }
    }

    /// <summary>The legacy emitter: emits from when its object becomes active (a one-shot emitter, one burst each time).</summary>
    public class ParticleEmitter : Component, IActivation
    {
        public float minEmission = 50f, maxEmission = 50f, minEnergy = 3f, maxEnergy = 3f;
        public bool oneShot;
        readonly List<ParticleBatch> batches = new List<ParticleBatch>();

        public int particleCount => (int)Math.Floor(ParticleBatch.Alive(batches, Time.time));

        void Cut()
        {
            float now = Time.time, rate = (minEmission + maxEmission) / 2, life = (minEnergy + maxEnergy) / 2;
            if (oneShot) batches.Add(new ParticleBatch { start = now, end = now, count = (int)rate, life = life });
            else batches.Add(new ParticleBatch { start = now, end = float.PositiveInfinity, rate = rate, life = life });
        }

        void IActivation.Activated() { batches.Clear(); Cut(); }
    }
}
