// Stand-in for Unity's UnityEngine.Time: follows the real clock, advanced once per frame by EngineLoop.
using System.Diagnostics;

namespace UnityEngine
{
	public class Time
	{
		/// <summary>
		/// Starts when the Time class is initialized, so realtimeSinceStartup counts from then, not
		/// from application start as in Unity.
		/// </summary>
		static readonly Stopwatch s_clock = Stopwatch.StartNew();
		static float s_time;
		static float s_deltaTime;
		static float s_unscaledDeltaTime;
		static float s_timeScale = 1f;
		static int s_frameCount;
		static double s_lastReal = -1;

		// Unity caps the frame step at maximumDeltaTime.
		const float MaximumDeltaTime = 1f / 3f;

		internal static double RealSeconds
		{
			get { return s_clock.Elapsed.TotalSeconds; }
		}

		internal static void Advance()
		{
			double real = RealSeconds;
			s_unscaledDeltaTime = s_lastReal < 0 ? 1f / EngineLoop.FrameRate : (float)(real - s_lastReal);
			s_lastReal = real;
			float step = s_unscaledDeltaTime < MaximumDeltaTime ? s_unscaledDeltaTime : MaximumDeltaTime;
			s_deltaTime = step * s_timeScale;
			s_time += s_deltaTime;
			s_frameCount++;
		}

		public static float time
		{
			get { return s_time; }
		}

		public static float deltaTime
		{
			get { return s_deltaTime; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)RealSeconds; }
		}

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value; }
		}

		public static int frameCount
		{
			get { return s_frameCount; }
		}
	}
}
