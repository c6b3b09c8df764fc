// Stand-in for Unity's UnityEngine.Random (engine not available here): seeded generator, restarted by Host.Reset so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// Seed 0 repeats the same numbers every run, unlike Unity, which seeds differently at
		/// startup.
		/// </summary>
		static System.Random _Rng = new System.Random(0);
		static Random() { Host.Resetting += () => _Rng = new System.Random(0); }
		/// <summary>float in [min, max]</summary>
		public static float Range(float min, float max) => min + (max - min) * _Rng.NextSingle();
		/// <summary>int in [min, max) (min when equal)</summary>
		public static int Range(int min, int max) => min < max ? _Rng.Next(min, max) : min;
	}
}
