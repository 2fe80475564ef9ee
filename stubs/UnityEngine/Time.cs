// Stand-in for the Unity engine: Time, advanced by a fixed step each frame so that runs are repeatable.
namespace UnityEngine
{
	public static class Time
	{
		internal const float c_step = 1f / 60f;

		static double s_time;
		static double s_unscaledTime;
		static float s_timeScale = 1f;

		// Scaled time step of the current frame (1/60 s × timeScale).
		public static float deltaTime { get; private set; } = c_step;

		public static float time
		{
			get { return (float)s_time; }
		}

		public static float unscaledTime
		{
			get { return (float)s_unscaledTime; }
		}

		// Game time too (not the wall clock), so that runs are repeatable.
		public static float realtimeSinceStartup
		{
			get { return (float)s_unscaledTime; }
		}

		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value; }
		}

		internal static void BeginFrame()
		{
			frameCount++;
			deltaTime = c_step * s_timeScale;
			s_time += deltaTime;
			s_unscaledTime += c_step;
		}

		internal static void Reset()
		{
			s_time = 0;
			s_unscaledTime = 0;
			s_timeScale = 1f;
			deltaTime = c_step;
			frameCount = 0;
		}
	}
}
