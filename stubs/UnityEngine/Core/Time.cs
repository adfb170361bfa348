// Stand-in for Unity's Time: real time, advanced once a frame by the engine loop.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch _clock = Stopwatch.StartNew();
        private static float _last;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)_clock.Elapsed.TotalSeconds;

        internal static void NextFrame()
        {
            float now = realtimeSinceStartup;
            unscaledDeltaTime = now - _last;
            // deltaTime is not capped here, unlike Unity, which limits it to
            // Time.maximumDeltaTime.
            deltaTime = unscaledDeltaTime * timeScale;
            _last = now;
            unscaledTime = now;
            time += deltaTime;
            frameCount++;
        }
    }
}
