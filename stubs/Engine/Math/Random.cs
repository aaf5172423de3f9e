// Stand-in for UnityEngine.Random: seeded pseudo-random numbers (int Range max exclusive, float Range inclusive).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        static int seedValue;
        static readonly object gate = new object();
        public static int seed { get => seedValue; set { lock (gate) { seedValue = value; rng = new System.Random(value); } } }
        static double Next() { lock (gate) return rng.NextDouble(); }
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            lock (gate) return rng.Next(min, max);
        }
        public static float Range(float min, float max) => min + (float)Next() * (max - min);
        public static float value => (float)Next();
        public static Vector3 insideUnitSphere
        {
            get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; }
        }
        public static Vector2 insideUnitCircle
        {
            get { Vector2 v; do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; }
        }
    }
}
