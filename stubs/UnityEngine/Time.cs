// Stand-in for the Unity engine (UnityEngine.Time): advanced by the stand-in's player loop, frame by frame.
namespace UnityEngine
{
    public static partial class Time
    {
        public static float time { get; private set; }
        public static double timeAsDouble => time;
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unsmoothed in this stub, unlike Unity, which averages deltaTime over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => time;
        public static float fixedUnscaledTime => unscaledTime;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static int captureFramerate { get; set; }
        public static float timeSinceLevelLoad => time - s_LevelLoadTime;
        // The player's clock: advanced with the frames, so runs are repeatable.
        public static float realtimeSinceStartup => unscaledTime;
        public static double realtimeSinceStartupAsDouble => unscaledTime;
        static float s_LevelLoadTime;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Not capped by maximumDeltaTime and not fixed by captureFramerate here, unlike Unity.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void MarkLevelLoad() { s_LevelLoadTime = time; }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = s_LevelLoadTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
