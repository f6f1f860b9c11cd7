// Replacement for the Unity engine's math types: Random (seeded, so runs repeat).
namespace UnityEngine
{
    public static class Random
    {
        const int Seed = 12345;
        static System.Random rng = new System.Random(Seed);

        // Called by the engine stand-in on reset.
        internal static void Reset() { rng = new System.Random(Seed); }

        // Integer form: max is exclusive.
        public static int Range(int min, int max) => max <= min ? min : min + rng.Next(max - min);

        // Float form: both ends inclusive.
        public static float Range(float min, float max) => min + (max - min) * (float)(rng.Next(0, 16777217) / 16777216.0);
    }
}
