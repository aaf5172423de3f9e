// Stand-in for UnityEngine.Time: clock values that follow EngineLoop's frames.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch real = Stopwatch.StartNew();
        internal static float frameDelta, unscaledDelta, now, unscaledNow, levelLoadTime, smoothDelta = 1f / 30f, fixedNow;
        internal static bool inFixed;
        public static float time => inFixed ? fixedNow : now;
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
        public static float smoothDeltaTime => smoothDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)real.Elapsed.TotalSeconds;

        /// <summary>
        /// The step is not capped here, whereas Unity limits deltaTime to Time.maximumDeltaTime.
        /// </summary>
        internal static void Advance(float dt)
        {
            unscaledDelta = dt;
            unscaledNow += dt;
            frameDelta = dt * timeScale;
            now += frameDelta;
            smoothDelta += (frameDelta - smoothDelta) * 0.2f;
            frameCount++;
        }
        internal static void Reset()
        {
            frameDelta = unscaledDelta = now = unscaledNow = levelLoadTime = fixedNow = 0f;
            smoothDelta = 1f / 30f; inFixed = false; frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f;
        }
    }
}
