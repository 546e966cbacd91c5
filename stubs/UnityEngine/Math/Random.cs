// Stand-in for the Unity engine's Random type.
namespace UnityEngine
{
    public static class Random
    {
        // Unseeded until InitState is called; InitState makes a run repeatable.
        private static System.Random s_Generator = new System.Random();

        public static void InitState(int seed)
        {
            s_Generator = new System.Random(seed);
        }

        // A float in [min, max], both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            double t = NextInclusive();
            return (float)(minInclusive + ((double)maxInclusive - minInclusive) * t);
        }

        // An int in [min, max); returns min when max <= min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return s_Generator.Next(minInclusive, maxExclusive);
        }

        private static double NextInclusive()
        {
            // Next() is in [0, int.MaxValue - 1], so this spans [0, 1] inclusive.
            return s_Generator.Next() / (double)(int.MaxValue - 1);
        }
    }
}
