// Stand-in for Unity's UnityEngine.Time: the clock of the frame loop (Engine.Frame).
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static double lastFrameAt;
        private static float frameDelta;
        private static float unscaledFrameDelta;
        private static bool inFixed;

        /// <summary>
        /// Stays the frame time inside a fixed step, unlike Unity, where time then returns
        /// fixedTime.
        /// </summary>
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static int frameCount { get; private set; }
        public static int renderedFrameCount { get { return frameCount; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        public static float deltaTime
        {
            get { return inFixed ? fixedDeltaTime : frameDelta; }
        }

        public static float unscaledDeltaTime
        {
            get { return unscaledFrameDelta; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        internal static void BeginFrame()
        {
            double now = clock.Elapsed.TotalSeconds;
            float delta = frameCount == 0 ? 0f : (float)(now - lastFrameAt);
            lastFrameAt = now;
            if (delta > maximumDeltaTime)
                delta = maximumDeltaTime;
            unscaledFrameDelta = delta;
            unscaledTime += delta;
            frameDelta = delta * timeScale;
            time += frameDelta;
            frameCount++;
        }

        internal static void BeginFixed()
        {
            inFixed = true;
            fixedTime += fixedDeltaTime;
        }

        internal static void EndFixed()
        {
            inFixed = false;
        }

        internal static void Reset()
        {
            time = 0f;
            unscaledTime = 0f;
            fixedTime = 0f;
            frameCount = 0;
            frameDelta = 0f;
            unscaledFrameDelta = 0f;
            timeScale = 1f;
        }
    }
}
