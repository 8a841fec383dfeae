// Stand-in for Unity's Random: a seedable deterministic generator (seed 0 after PlayerLoop.Reset).
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The stub starts from seed 0 instead of a seed that changes each run. Because it draws
        /// from System.Random, a given seed gives different numbers than Unity's generator would.
        /// </summary>
        private static System.Random rng = new System.Random(0);

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // Maximum exclusive; returns min when the range is empty.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return rng.Next(minInclusive, maxExclusive);
        }

        // Both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static float value => (float)(rng.Next(0, 16777217) / 16777216.0);

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(value * 2f - 1f, value * 2f - 1f);
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }
    }
}
