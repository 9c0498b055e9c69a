// Stand-in for UnityEngine's Random (seedable random numbers with Unity's range rules).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        public static float value
        {
            get { return generator.Next(0, 0x1000001) / (float)0x1000000; }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return minInclusive + (int)(generator.NextDouble() * ((long)maxExclusive - minInclusive));
            }
            if (minInclusive > maxExclusive)
            {
                return maxExclusive + 1 + (int)(generator.NextDouble() * ((long)minInclusive - maxExclusive));
            }
            return minInclusive;
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float sqr = p.sqrMagnitude;
                    if (sqr > 1e-6f && sqr <= 1f)
                    {
                        return p / Mathf.Sqrt(sqr);
                    }
                }
            }
        }
    }
}
