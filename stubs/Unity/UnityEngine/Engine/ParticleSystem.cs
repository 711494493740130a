// Stand-in for Unity's ParticleSystem (headless engine stand-in): no particles are simulated or
// drawn; the main module's settings are kept, and isPlaying is true from Play (or from Awake when
// playOnAwake) until Stop, while the object is active, and for a non-looping system until its
// duration plus start lifetime has passed.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private bool looping = true;
        private float systemDuration = 5f;
        private bool playsOnAwake = true;
        private MinMaxCurve sizeAtStart = new MinMaxCurve(1f);
        private MinMaxCurve lifetimeAtStart = new MinMaxCurve(5f);

        // Playback state: [NonSerialized] so a copy made by Instantiate starts as a fresh system.
        [NonSerialized] private bool playing;
        [NonSerialized] private float startTime;

        public MainModule main { get { return new MainModule(this); } }

        public bool isPlaying
        {
            get
            {
                if (!playing || go == null || !go.activeInHierarchy)
                    return false;
                return looping || Time.time - startTime <= systemDuration + lifetimeAtStart.constantMax;
            }
        }

        public bool isStopped { get { return !isPlaying; } }

        public int particleCount { get { return 0; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.playing = true;
                ps.startTime = Time.time;
            }
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
                ps.playing = false;
        }

        public void Clear() { Clear(true); }

        public void Clear(bool withChildren) { }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        private void Awake()
        {
            if (playsOnAwake)
                Play(false);
        }

        /// <summary>Unity's main module: a view whose setters write through to its system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public bool loop
            {
                get { return system.looping; }
                set { system.looping = value; }
            }

            public float duration
            {
                get { return system.systemDuration; }
                set { system.systemDuration = value; }
            }

            public bool playOnAwake
            {
                get { return system.playsOnAwake; }
                set { system.playsOnAwake = value; }
            }

            public MinMaxCurve startSize
            {
                get { return system.sizeAtStart; }
                set { system.sizeAtStart = value; }
            }

            public float startSizeMultiplier
            {
                get { return system.sizeAtStart.constantMax; }
                set { system.sizeAtStart = new MinMaxCurve(system.sizeAtStart.constantMin * Ratio(value, system.sizeAtStart.constantMax), value); }
            }

            public MinMaxCurve startLifetime
            {
                get { return system.lifetimeAtStart; }
                set { system.lifetimeAtStart = value; }
            }

            private static float Ratio(float now, float before) { return before == 0f ? 1f : now / before; }
        }

        /// <summary>Unity's MinMaxCurve, as a constant or a range between two constants.</summary>
        public struct MinMaxCurve
        {
            private readonly float min;
            private readonly float max;

            public MinMaxCurve(float constant)
            {
                min = constant;
                max = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                this.min = min;
                this.max = max;
            }

            public float constant { get { return max; } }

            public float constantMin { get { return min; } }

            public float constantMax { get { return max; } }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
    }
}
