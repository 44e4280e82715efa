// Stand-in for GoKit's GoEaseType and its ease functions: the ease types the game names, each with
// Robert Penner's equation, and GoEaseLinear as the game calls it.
using System;

public enum GoEaseType
{
	Linear,
	SineIn,
	SineOut,
	SineInOut,
	QuadIn,
	QuadOut,
	CubicIn,
	CubicOut,
	QuartIn,
	QuartOut,
	QuintOut,
	ExpoOut,
	CircIn,
	CircOut,
	ElasticOut,
	BackOut,
	BackInOut,
	BounceOut,
}

public static class GoEaseLinear
{
	// t: elapsed time, b: start value, c: change, d: duration.
	public static float EaseNone(float t, float b, float c, float d)
	{
		return c * t / d + b;
	}
}

// Eased progress (0 at the start, 1 at the end; elastic and back ones overshoot) of a progress p
// in 0..1.
internal static class GoEase
{
	private const float BackOvershoot = 1.70158f;

	public static float Ease(GoEaseType type, float p)
	{
		switch (type)
		{
			case GoEaseType.SineIn:
				return 1f - (float)Math.Cos(p * Math.PI / 2.0);
			case GoEaseType.SineOut:
				return (float)Math.Sin(p * Math.PI / 2.0);
			case GoEaseType.SineInOut:
				return -0.5f * ((float)Math.Cos(Math.PI * p) - 1f);
			case GoEaseType.QuadIn:
				return p * p;
			case GoEaseType.QuadOut:
				return -p * (p - 2f);
			case GoEaseType.CubicIn:
				return p * p * p;
			case GoEaseType.CubicOut:
				p -= 1f;
				return p * p * p + 1f;
			case GoEaseType.QuartIn:
				return p * p * p * p;
			case GoEaseType.QuartOut:
				p -= 1f;
				return 1f - p * p * p * p;
			case GoEaseType.QuintOut:
				p -= 1f;
				return p * p * p * p * p + 1f;
			case GoEaseType.ExpoOut:
				return p >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * p);
			case GoEaseType.CircIn:
				return -((float)Math.Sqrt(1f - p * p) - 1f);
			case GoEaseType.CircOut:
				p -= 1f;
				return (float)Math.Sqrt(1f - p * p);
			case GoEaseType.ElasticOut:
			{
				if (p <= 0f || p >= 1f)
					return p <= 0f ? 0f : 1f;
				const float period = 0.3f;
				const float s = period / 4f;
				return (float)(Math.Pow(2.0, -10.0 * p) * Math.Sin((p - s) * (2.0 * Math.PI) / period)) + 1f;
			}
			case GoEaseType.BackOut:
				p -= 1f;
				return p * p * ((BackOvershoot + 1f) * p + BackOvershoot) + 1f;
			case GoEaseType.BackInOut:
			{
				const float s = BackOvershoot * 1.525f;
				p *= 2f;
				if (p < 1f)
					return 0.5f * (p * p * ((s + 1f) * p - s));
				p -= 2f;
				return 0.5f * (p * p * ((s + 1f) * p + s) + 2f);
			}
			case GoEaseType.BounceOut:
				if (p < 1f / 2.75f)
					return 7.5625f * p * p;
				if (p < 2f / 2.75f)
				{
					p -= 1.5f / 2.75f;
					return 7.5625f * p * p + 0.75f;
				}
				if (p < 2.5f / 2.75f)
				{
					p -= 2.25f / 2.75f;
					return 7.5625f * p * p + 0.9375f;
				}
				p -= 2.625f / 2.75f;
				return 7.5625f * p * p + 0.984375f;
			default:
				return p;
		}
	}
}
