// Stand-in for Unity's UnityEngine.Mathf, UnityEngine.Random, UnityEngine.Rect, UnityEngine.Bounds: only the members the game calls.
using System;

namespace UnityEngine
{
	public struct Mathf
	{
		public const float PI = 3.14159274f;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : value > max ? max : value;
		}

	}

	public sealed class Random
	{
		static System.Random s_random = new System.Random();

		// Min inclusive, max exclusive (min when max <= min).
		public static int Range(int min, int max)
		{
			return max <= min ? min : s_random.Next(min, max);
		}

		// Both ends inclusive.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static float value
		{
			get { return (float)(s_random.Next(0, 16777217) / 16777216.0); }
		}

	}

	public struct Rect
	{
		float m_x;
		float m_y;
		float m_width;
		float m_height;

		public Rect(float x, float y, float width, float height)
		{
			m_x = x;
			m_y = y;
			m_width = width;
			m_height = height;
		}

		public float x { get { return m_x; } set { m_x = value; } }
		public float y { get { return m_y; } set { m_y = value; } }
		public float width { get { return m_width; } set { m_width = value; } }
		public float height { get { return m_height; } set { m_height = value; } }
		public Vector2 size { get { return new Vector2(m_width, m_height); } }
	}

	public struct Bounds
	{
		Vector3 m_center;
		Vector3 m_extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_center = center;
			m_extents = size * 0.5f;
		}

		public Vector3 max { get { return m_center + m_extents; } }
	}
}
