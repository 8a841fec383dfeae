// Stand-in for Unity's Time: frame clock advanced only by PlayerLoop.Step (fixed delta, no wall clock).
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;
        internal static double unscaledTimeD;
        internal static double levelLoadTimeD;
        private static float scale = 1f;

        public static float time => (float)timeD;
        public static float deltaTime { get; internal set; }
        public static float unscaledTime => (float)unscaledTimeD;
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Unity defaults this to 0.02. Here it starts at one frame delta, and Advance never reads
        /// it.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = PlayerLoop.FrameDelta;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)unscaledTimeD;
        public static float timeSinceLevelLoad => (float)(timeD - levelLoadTimeD);

        public static float timeScale
        {
            get => scale;
            set => scale = value < 0f ? 0f : value;
        }

        internal static void Advance()
        {
            float dt = PlayerLoop.FrameDelta * scale;
            deltaTime = dt;
            unscaledDeltaTime = PlayerLoop.FrameDelta;
            timeD += dt;
            unscaledTimeD += PlayerLoop.FrameDelta;
            frameCount++;
        }

        internal static void Reset()
        {
            timeD = 0;
            unscaledTimeD = 0;
            levelLoadTimeD = 0;
            scale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            fixedDeltaTime = PlayerLoop.FrameDelta;
            frameCount = 0;
        }
    }
}
