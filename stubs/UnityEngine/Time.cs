// Stand-in for the Unity engine: Time. Advanced only by EngineLoop.Step (no wall clock): time and
// realtimeSinceStartup both follow the steps as given.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += dt;
            realtimeSinceStartup += dt;
            frameCount++;
        }
    }
}
