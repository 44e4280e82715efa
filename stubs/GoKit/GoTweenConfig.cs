// Stand-in for GoKit's GoTweenConfig: the fluent set-up of a tween (properties to move, delay,
// ease type, iterations, completion handler).
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	internal readonly List<AbstractTweenProperty> tweenProperties = new List<AbstractTweenProperty>();
	internal float delay;
	internal GoEaseType easeType = GoEaseType.Linear;
	internal int iterations = 1;
	internal GoLoopType loopType = GoLoopType.RestartFromBeginning;
	/// <summary>
	/// Only a completion handler is kept here, while GoKit's config also holds handlers for other
	/// points of a tween, such as onUpdate and onBegin, which this stub does not have.
	/// </summary>
	internal Action<AbstractGoTween> onCompleteHandler;

	public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProp)
	{
		tweenProperties.Add(tweenProp);
		return this;
	}

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new PositionTweenProperty(endValue, isRelative, false));
	}

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new PositionTweenProperty(endValue, isRelative, true));
	}

	public GoTweenConfig anchoredPosition(Vector2 endValue, bool isRelative = false)
	{
		return addTweenProperty(new AnchoredPositionTweenProperty(endValue, isRelative));
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new ScaleTweenProperty(endValue, isRelative));
	}

	public GoTweenConfig scale(float endValue, bool isRelative = false)
	{
		return scale(new Vector3(endValue, endValue, endValue), isRelative);
	}

	public GoTweenConfig localRotation(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new EulerAnglesTweenProperty(endValue, isRelative));
	}

	public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false)
	{
		return addTweenProperty(new RotationQuaternionTweenProperty(endValue, isRelative));
	}

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		return addTweenProperty(new FloatTweenProperty(propertyName, endValue, isRelative));
	}

	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
	{
		return addTweenProperty(new ColorTweenProperty(propertyName, endValue, isRelative));
	}

	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	// -1 iterations: endless.
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType)
	{
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}
}
