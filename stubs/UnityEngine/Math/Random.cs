// Stand-in for UnityEngine's Random: a deterministic xorshift128 generator; InitState(seed) repeats the sequence, a fresh world starts from a fixed seed.
namespace UnityEngine
{
    public static class Random
    {
        const int DefaultSeed = 0x5EED;
        static uint s0, s1, s2, s3;
        /// <summary>
        /// Unity does not start every run from one fixed seed, unlike this stub, so unseeded
        /// sequences here repeat from run to run.
        /// </summary>
        static Random() { InitState(DefaultSeed); }

#pragma warning disable CA2255
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook() { EngineHost.ResetAll += () => InitState(DefaultSeed); }
#pragma warning restore CA2255

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        public static float value => (Next() & 0x7FFFFFu) / 8388607f;
        public static float Range(float minInclusive, float maxInclusive) { float t = value; return minInclusive + (maxInclusive - minInclusive) * t; }
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return (int)(minInclusive + (long)(Next() % (uint)((long)maxExclusive - minInclusive)));
        }
    }
}
