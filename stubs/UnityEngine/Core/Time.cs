// Stand-in for UnityEngine.Time (Unity engine, not available here): time comes from the frames the host steps, each
// Runtime.FrameTime long, scaled by timeScale, so runs repeat exactly.
namespace UnityEngine
{
	public class Time
	{
		internal static double s_Time;
		internal static double s_UnscaledTime;
		internal static double s_FixedTime;
		internal static int s_FrameCount;

		public static float timeScale { get; set; } = 1f;

		public static float time
		{
			get { return (float)(Runtime.s_InFixedUpdate ? s_FixedTime : s_Time); }
		}

		public static float unscaledTime
		{
			get { return (float)s_UnscaledTime; }
		}

		public static float deltaTime
		{
			get { return Runtime.s_InFixedUpdate ? fixedDeltaTime : Runtime.FrameTime * timeScale; }
		}

		public static float fixedDeltaTime { get; set; } = Runtime.FrameTime;

		public static int frameCount
		{
			get { return s_FrameCount; }
		}

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_FixedTime = 0;
			s_FrameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = Runtime.FrameTime;
		}
	}
}
