// Stand-in for Unity's UnityEngine.Random: a seedable xorshift128 generator (engine stand-in; see README).
namespace UnityEngine
{
    public static partial class Random
    {
        private static uint s0, s1, s2, s3;

        static Random()
        {
            // The generator is seeded with 0 at start and on each reset, so every run repeats the
            // same sequence; Unity seeds it randomly at startup.
            InitState(0);
            Engine.Resetting += () => InitState(0);
        }

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        private static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // A float in [0, 1], both ends included.
        public static float value => (Next() & 0x7FFFFFu) / (float)0x7FFFFF;

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            long span = (long)maxExclusive - minInclusive;
            if (span > 0)
            {
                return (int)(minInclusive + Next() % span);
            }
            return (int)(minInclusive - Next() % -span);
        }
    }
}
