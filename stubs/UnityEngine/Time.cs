// Stand-in for the Unity engine (not rebuilt): simulated time, 0.02 s of real time a frame, never the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameSeconds = 0.02f;
		static double s_Time, s_Unscaled;
		static float s_TimeScale = 1f;

		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }
		public static float deltaTime { get { return FrameSeconds * s_TimeScale; } }
		public static float unscaledDeltaTime { get { return FrameSeconds; } }
		public static float fixedDeltaTime { get; set; } = FrameSeconds;
		public static float time { get { return (float)s_Time; } }
		public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
		public static int frameCount { get { return EngineCore.frame; } }

		internal static void BeginFrame()
		{
			s_Time += FrameSeconds * s_TimeScale;
			s_Unscaled += FrameSeconds;
		}

		internal static void Reset()
		{
			s_Time = 0; s_Unscaled = 0;
			s_TimeScale = 1f;
			fixedDeltaTime = FrameSeconds;
		}
	}
}
