// Stand-in for UnityEngine.Time (Unity engine): the frame loop in Engine sets it.
namespace UnityEngine
{
    public static class Time
    {
        internal static float frameDeltaTime;
        internal static bool inFixedStep;

        // Inside FixedUpdate Unity returns the fixed step here.
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDeltaTime;

        public static float unscaledDeltaTime { get; internal set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static float time { get; internal set; }

        public static float unscaledTime { get; internal set; }

        public static float realtimeSinceStartup => unscaledTime;

        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            frameDeltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
            inFixedStep = false;
        }
    }
}
