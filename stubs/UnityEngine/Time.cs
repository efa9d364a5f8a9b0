// Stand-in for UnityEngine.Time (Unity cannot run here): game time that advances by the host's fixed frame step.
namespace UnityEngine
{
    public sealed class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 1f / 30f;
        public static float realtimeSinceStartup
        {
            get { return time; }
        }

        internal static void Advance(float step)
        {
            time += step;
            deltaTime = step;
            fixedDeltaTime = step;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
        }
    }
}
