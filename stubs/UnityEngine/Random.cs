// Stand-in for Unity's Random (engine stand-in): one shared generator; Range(int, int) excludes max, Range(float, float) and value include both ends.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _rng = new System.Random();

        public static float value
        {
            get { return (float)(_rng.Next(0, 16777217) / 16777216.0); }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static int Range(int min, int max)
        {
            if (min >= max) return min;
            return _rng.Next(min, max);
        }
    }
}
