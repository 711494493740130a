// Stand-in for Unity's Time (headless engine stand-in): advanced by the stand-in's frame loop from
// the real clock, scaled by timeScale and capped at maximumDeltaTime as Unity does.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static double lastFrame = -1;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        public static int frameCount { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        /// <summary>
        /// Not smoothed here, unlike Unity.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }

        /// <summary>
        /// Unity resets this when a scene loads; here it is just time.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }

        /// <summary>
        /// Unity steps this by fixedDeltaTime; here it is just time.
        /// </summary>
        public static float fixedTime { get { return time; } }

        internal static void BeginFrame()
        {
            var now = clock.Elapsed.TotalSeconds;
            var dt = lastFrame < 0 ? 0f : (float)(now - lastFrame);
            lastFrame = now;
            if (dt > maximumDeltaTime)
                dt = maximumDeltaTime;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }
}
