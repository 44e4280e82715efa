// Stand-in for Unity's UnityEngine.Screen, Input, Touch, SystemInfo, SleepTimeout, GUI: a phone-sized screen with no touches but a test's.
using System;

namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width
		{
			get { return 640; }
		}

		public static int height
		{
			get { return 1136; }
		}

		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
		AutoRotation = 5,
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class SystemInfo
	{
		public static string deviceModel
		{
			get { return "PC"; }
		}

		public static string operatingSystem
		{
			get { return Environment.OSVersion.ToString(); }
		}
	}

	// No touch screen here: no mouse buttons, and no touches but those a test puts in Touches.
	public class Input
	{
		/// <summary>Stand-in only: the fingers on the screen this frame (a test sets them; EngineLoop.Shutdown clears them).</summary>
		public static readonly System.Collections.Generic.List<Touch> Touches = new System.Collections.Generic.List<Touch>();

		public static int touchCount
		{
			get { return Touches.Count; }
		}

		public static bool multiTouchEnabled { get; set; }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= Touches.Count)
				throw new ArgumentException("Index out of bounds.");
			return Touches[index];
		}

	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public class GUI
	{
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
	}
}
