// Stand-in for the Unity engine: Random, on a System.Random that the host can reseed.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random();

        // Host side: a fixed seed makes the game's random choices repeat.
        public static void InitState(int seed) { generator = new System.Random(seed); }

        // 0..1, both ends included.
        public static float value { get { return (float)(generator.Next(0, 16777217) / 16777216.0); } }

        // Float range includes max.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // Int range excludes max; an empty range gives min, a reversed one lies in (max, min].
        public static int Range(int min, int max)
        {
            if (max == min) return min;
            if (max < min) return generator.Next(max + 1, min + 1);
            return generator.Next(min, max);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
