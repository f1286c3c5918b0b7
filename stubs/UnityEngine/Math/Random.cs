// Stand-in for Unity's Random: a System.Random underneath.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random sRandom = new System.Random();

        public static float value { get { return (float)sRandom.NextDouble(); } }

        public static int Range(int min, int max) { return max > min ? sRandom.Next(min, max) : min; }
        /// <summary>
        /// Never yields max, unlike Unity's inclusive float Range.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)sRandom.NextDouble() * (max - min); }
        public static int RandomRange(int min, int max) { return Range(min, max); }
        public static float RandomRange(float min, float max) { return Range(min, max); }
    }
}
