// Stand-in for Unity's UnityEngine.Random: shared, thread-safe random numbers.
namespace UnityEngine
{
    public static class Random
    {
        // 0..1, both ends included.
        public static float value
        {
            get
            {
                return (float)(System.Random.Shared.Next(0, (1 << 24) + 1) / (double)(1 << 24));
            }
        }

        // min..max, both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min..max-1; min when max <= min.
        public static int Range(int min, int max)
        {
            return max <= min ? min : System.Random.Shared.Next(min, max);
        }
    }
}
