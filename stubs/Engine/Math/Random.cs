// Stand-in for UnityEngine.Random: seeded pseudo-random numbers (int Range max exclusive, float Range inclusive).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        static readonly object gate = new object();
        static double Next() { lock (gate) return rng.NextDouble(); }
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            lock (gate) return rng.Next(min, max);
        }
        public static float Range(float min, float max) => min + (float)Next() * (max - min);
        public static float value => (float)Next();
    }
}
