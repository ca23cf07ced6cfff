// Stand-in for Unity's engine: Time (driven by Host.Step; scaled time in double precision inside).
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time;
		internal static double s_RealTime;   // unscaled seconds since start (audio uses it)
		static float s_TimeScale = 1f;

		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }

		/// <summary>Scales deltaTime, time, WaitForSeconds, Invoke and animations; not below 0.</summary>
		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void Reset()
		{
			s_Time = 0;
			s_RealTime = 0;
			s_TimeScale = 1f;
			deltaTime = 0f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
