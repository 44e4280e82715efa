// Stand-in for GoKit's AbstractGoTween: the time line shared by tweens and tween collections.
// Time runs after the delay, scaled by timeScale (a negative scale runs it back towards the
// start, where it stays); a tween of N iterations lasts N * duration (-1: endless, PingPong
// iterations run backwards every other time). complete() puts the playhead at the end at once and
// leaves the completion (the handler, the removal) to the next update, as GoKit does.
using System;

public abstract class AbstractGoTween
{
	internal GoTweenState state = GoTweenState.Running;
	internal float delay;
	internal int iterations = 1;
	internal GoLoopType loopType = GoLoopType.RestartFromBeginning;
	internal Action<AbstractGoTween> _onComplete;

	// Playhead, without the delay.
	internal float _totalElapsedTime;
	private float _delayElapsed;
	private bool _isCompletePending;

	public float duration { get; protected set; }

	public float timeScale { get; set; }

	public bool autoRemoveOnComplete { get; set; }

	protected AbstractGoTween()
	{
		timeScale = 1f;
		autoRemoveOnComplete = true;
	}

	internal float totalDuration
	{
		get { return iterations < 0 ? float.PositiveInfinity : duration * iterations; }
	}

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		_onComplete = onComplete;
	}

	public virtual void play()
	{
		state = GoTweenState.Running;
	}

	// An endless tween cannot be completed.
	public virtual void complete()
	{
		if (iterations < 0)
			return;
		goTo(totalDuration);
		_isCompletePending = true;
	}

	public virtual void destroy()
	{
		state = GoTweenState.Destroyed;
	}

	// One update by Go while running; true when the tween completed.
	internal bool update(float deltaTime)
	{
		if (!_isCompletePending)
		{
			deltaTime *= timeScale;
			if (_delayElapsed < delay)
			{
				_delayElapsed += deltaTime;
				if (_delayElapsed < delay)
					return false;
				deltaTime = _delayElapsed - delay;
				_delayElapsed = delay;
			}
			goTo(_totalElapsedTime + deltaTime);
			if (iterations < 0 || _totalElapsedTime < totalDuration || deltaTime < 0f)
				return false;
		}
		_isCompletePending = false;
		state = GoTweenState.Complete;
		onComplete();
		return true;
	}

	// Moves the playhead (kept within 0 and the total duration) and sets what it drives.
	internal void goTo(float time)
	{
		float from = _totalElapsedTime;
		if (time > totalDuration)
			time = totalDuration;
		if (time < 0f)
			time = 0f;
		_totalElapsedTime = time;
		setTime(from, time);
	}

	internal void onComplete()
	{
		if (_onComplete != null)
			_onComplete(this);
	}

	protected abstract void setTime(float from, float to);
}
