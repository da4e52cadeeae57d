// Part of the engine stand-in: UnityEngine.Random (int Range excludes max, float Range includes it).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        // In [0, 1], both ends included.
        public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max)
        {
            if (min < max) return min + (int)(rng.NextInt64((long)max - min));
            if (min > max) return min - (int)(rng.NextInt64((long)min - max));
            return min;
        }
    }
}
