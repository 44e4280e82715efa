// Stand-in for GoKit's GoKitTweenExtensions: the Transform shortcuts the game calls.
using UnityEngine;

public static class GoKitTweenExtensions
{
	public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().position(endValue, isRelative));
	}

	public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative));
	}
}
