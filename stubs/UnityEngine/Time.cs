// Stand-in for UnityEngine (Unity engine): Time, advanced by Engine.Step (real time is the stepped unscaled time).
namespace UnityEngine
{
    public static class Time
    {
        static double scaled, unscaled;

        public static float time => (float)scaled;
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup => (float)unscaled;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt)
        {
            frameCount++;
            // Nothing caps dt here; Unity limits deltaTime by Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            unscaled += dt;
            scaled += deltaTime;
        }

        internal static void Reset()
        {
            scaled = unscaled = 0;
            deltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
