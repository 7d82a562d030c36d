// Stand-in for UnityEngine.Time: frame clock driven by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_fixedTime;
        internal static bool s_inFixed;
        static float s_levelLoadTime;
        static float s_unscaledTime;

        public static float time { get; private set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get { return s_unscaledTime; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            s_unscaledTime += dt;
            deltaTime = Mathf.Min(dt, maximumDeltaTime) * timeScale;
            time += deltaTime;
        }

        internal static void LevelLoaded() { s_levelLoadTime = time; }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = s_unscaledTime = s_fixedTime = s_levelLoadTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
            s_inFixed = false;
        }
    }
}
