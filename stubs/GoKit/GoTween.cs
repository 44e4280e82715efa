// Stand-in for GoKit's GoTween: moves the properties of its config on its target from the values
// they hold when the tween starts (after the delay) to their end values, over the duration, with
// the ease type.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTween : AbstractGoTween
{
	private readonly List<AbstractTweenProperty> _tweenProperties = new List<AbstractTweenProperty>();
	private bool _isPrepared;

	public object target { get; private set; }

	public GoEaseType easeType { get; set; }

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		this.target = target;
		this.duration = duration;
		delay = config.delay;
		easeType = config.easeType;
		iterations = config.iterations;
		loopType = config.loopType;
		_onComplete = onComplete ?? config.onCompleteHandler;

		foreach (AbstractTweenProperty tweenProp in config.tweenProperties)
		{
			if (tweenProp.validateTarget(target))
				_tweenProperties.Add(tweenProp);
			else
				Debug.LogError("a Tween property failed to validate the target " + target + ": " + tweenProp);
		}
	}

	protected override void setTime(float from, float to)
	{
		if (!_isPrepared)
		{
			_isPrepared = true;
			foreach (AbstractTweenProperty tweenProp in _tweenProperties)
				tweenProp.prepareForUse(target);
		}

		// Where the playhead is within its iteration; the end of the last one stays at its end.
		float progress;
		if (duration <= 0f)
		{
			progress = 1f;
		}
		else
		{
			int iteration = (int)Math.Floor(to / duration);
			float elapsed = to - iteration * duration;
			if (iterations >= 0 && iteration >= iterations)
			{
				iteration = iterations - 1;
				elapsed = duration;
			}
			progress = elapsed / duration;
			if (loopType == GoLoopType.PingPong && iteration % 2 == 1)
				progress = 1f - progress;
		}

		float eased = GoEase.Ease(easeType, progress);
		foreach (AbstractTweenProperty tweenProp in _tweenProperties)
			tweenProp.tick(eased);
	}

	internal bool hasTarget(object obj)
	{
		return ReferenceEquals(target, obj);
	}
}
