// Stand-in for Unity's Random: a seeded generator (InitState) over System.Random.
namespace UnityEngine
{
    public static partial class Random
    {
        private static System.Random _random = new();

        public static void InitState(int seed) => _random = new System.Random(seed);

        public static float value => (float) _random.NextDouble();

        public static float Range(float minInclusive, float maxInclusive)
            => minInclusive + (float) _random.NextDouble() * (maxInclusive - minInclusive);

        public static int Range(int minInclusive, int maxExclusive)
            => maxExclusive <= minInclusive ? minInclusive : _random.Next(minInclusive, maxExclusive);
    }
}
