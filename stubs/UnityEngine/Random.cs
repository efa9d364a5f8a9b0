// Stand-in for UnityEngine.Random (Unity cannot run here): seedable random numbers, seed 0 by default so runs repeat.
namespace UnityEngine
{
    public sealed class Random
    {
        private static System.Random s_Random = new System.Random(0);

        private Random()
        {
        }

        public static void InitState(int seed)
        {
            s_Random = new System.Random(seed);
        }

        // In [0, 1], both ends included.
        public static float value => (float)(s_Random.Next() / (double)(int.MaxValue - 1));

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max) => max <= min ? min : s_Random.Next(min, max);
    }
}
