// Stand-in for UnityEngine.Random (Unity's global random number source).
namespace UnityEngine
{
    /// <summary>
    /// Unity's static random source: Range(int, int) excludes the upper bound, Range(float, float)
    /// includes it.
    /// </summary>
    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        /// <summary>A float in [0, 1], both ends included (Unity's Random.value).</summary>
        private static float Value() => (float)(source.Next(0, 16777217) / 16777216.0);

        /// <summary>An int in [minInclusive, maxExclusive); minInclusive when the range is empty.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            if (maxExclusive < minInclusive)
            {
                // Unity then returns a number in (maxExclusive, minInclusive].
                return minInclusive - source.Next(0, minInclusive - maxExclusive);
            }
            return source.Next(minInclusive, maxExclusive);
        }

        /// <summary>A float in [minInclusive, maxInclusive].</summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * Value();
    }
}
