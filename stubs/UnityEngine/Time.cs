// Stand-in for Unity's Time (engine stand-in): game time advanced by UnityEngine.Engine frame by frame; realtimeSinceStartup is the wall clock since Engine.Reset.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time;
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();

		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static int frameCount { get; internal set; }
		public static int renderedFrameCount { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }

		internal static void Reset()
		{
			s_Time = 0;
			deltaTime = 0f;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 1f / 3f;
			frameCount = 0;
			renderedFrameCount = 0;
			s_Clock.Restart();
		}
	}
}
