// Stand-in for UnityEngine.Random: Range(int, int) excludes the maximum, Range(float, float) includes it;
// InitState(seed) makes a run repeatable.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive == minInclusive)
                return minInclusive;
            if (maxExclusive < minInclusive)
                return maxExclusive + 1 + rng.Next(minInclusive - maxExclusive);
            return rng.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            // Scaled a little past 1 and clamped, so the maximum itself can come up.
            double t = System.Math.Min(1.0, rng.NextDouble() * 1.0000001);
            return (float)(minInclusive + t * (maxInclusive - minInclusive));
        }

        public static float value => Range(0f, 1f);

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, Mathf.PI * 2f);
                float r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);
            }
        }

        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
    }
}
