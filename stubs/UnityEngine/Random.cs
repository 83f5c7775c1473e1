// Stand-in for the Unity engine (UnityEngine.Random): seeded pseudo-random numbers.
namespace UnityEngine
{
    public static partial class Random
    {
        static System.Random s_Random = new System.Random();
        static int s_Seed;
        public static int seed { get => s_Seed; set { s_Seed = value; s_Random = new System.Random(value); } }
        public static void InitState(int value) => seed = value;
        public static float value => (float)s_Random.NextDouble();
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_Random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// Unlike Unity, which can return maxInclusive, this never does, because NextDouble stays
        /// below 1.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
        public static Vector2 insideUnitCircle { get { var a = Range(0f, Mathf.PI * 2f); var r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
    }
}
