// Stand-in for Unity's UnityEngine.Random (not Unity's code): Range with Unity's rules (an int max is
// exclusive, a float max inclusive) and value in [0, 1].
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return _random.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static float value
        {
            get { return (float)(_random.Next(0, 16777217) / 16777216.0); }
        }
    }
}
