// Stand-in for the Unity engine: Random (Unity's xorshift128 generator, seedable with InitState).
namespace UnityEngine
{
	public static class Random
	{
		static uint s_x, s_y, s_z, s_w;

		static Random()
		{
			InitState(System.Environment.TickCount);
		}

		public static void InitState(int seed)
		{
			s_x = (uint)seed;
			s_y = s_x * 1812433253u + 1u;
			s_z = s_y * 1812433253u + 1u;
			s_w = s_z * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = s_x ^ (s_x << 11);
			s_x = s_y;
			s_y = s_z;
			s_z = s_w;
			s_w = s_w ^ (s_w >> 19) ^ t ^ (t >> 8);
			return s_w;
		}

		// 0..1, both ends included.
		public static float value
		{
			get { return (Next() & 0x7FFFFFu) / 8388607f; }
		}

		// min and max included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// max excluded; when max < min the result lies in (max, min]; when they are equal, min.
		public static int Range(int min, int max)
		{
			if (min < max)
				return (int)(min + (long)(Next() % (ulong)((long)max - min)));
			if (min > max)
				return (int)(min - (long)(Next() % (ulong)((long)min - max)));
			return min;
		}
	}
}
