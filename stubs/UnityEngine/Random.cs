// Part of the plain Unity stand-in (not Unity's code): stands in for UnityEngine.Random. Deterministic:
// an own xorshift128 generator, seeded with a fixed value at startup and by Reset(); the same seed given to
// InitState always gives the same sequence.
namespace UnityEngine
{
    public static class Random
    {
        private const int DefaultSeed = 12345;
        private static uint s0, s1, s2, s3;

        static Random() { Reset(); }

        /// <summary>Reseeds with the fixed startup seed (called by EngineHost.Reset).</summary>
        internal static void Reset() => InitState(DefaultSeed);

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
            if ((s0 | s1 | s2 | s3) == 0u) s3 = 1u;
        }

        private static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        /// <summary>A float in 0..1, both ends included.</summary>
        public static float value => (Next() & 0x7FFFFFu) / (float)0x7FFFFF;

        /// <summary>A float in min..max, both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>An int in min..max-1 (max excluded); min when max == min; in (max, min] when max &lt; min.</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max > min) return (int)(min + (long)(Next() % (ulong)((long)max - min)));
            return (int)(min - (long)(Next() % (ulong)((long)min - max)));
        }
    }
}
