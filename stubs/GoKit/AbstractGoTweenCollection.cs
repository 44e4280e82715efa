// Stand-in for GoKit's AbstractGoTweenCollection: tweens placed at start times on one time line.
// A collection is handed to Go when made, paused: play() starts it. Each tween starts (reads its
// start values) when the time line reaches it, and its own completion handler runs when the time
// line passes its end going forward; its own delay is not used.
using System.Collections.Generic;

public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	private class TweenFlowItem
	{
		public float startTime;
		public AbstractGoTween tween;
		public bool isStarted;
		public bool isDone;
	}

	private readonly List<TweenFlowItem> _tweenFlows = new List<TweenFlowItem>();
	private bool _isStarted;

	protected AbstractGoTweenCollection()
	{
		state = GoTweenState.Paused;
		Go.addTween(this);
	}

	// Kept in order of start time, a later insert after the earlier ones of the same time.
	protected void insertAt(float startTime, AbstractGoTween tween)
	{
		int index = _tweenFlows.Count;
		while (index > 0 && _tweenFlows[index - 1].startTime > startTime)
			index--;
		_tweenFlows.Insert(index, new TweenFlowItem { startTime = startTime, tween = tween });
		if (startTime + tween.totalDuration > duration)
			duration = startTime + tween.totalDuration;
	}

	protected void extendBy(float time)
	{
		duration += time;
	}

	internal IEnumerable<GoTween> tweensWithTarget(object target)
	{
		foreach (TweenFlowItem item in _tweenFlows)
		{
			GoTween tween = item.tween as GoTween;
			if (tween != null && tween.state != GoTweenState.Destroyed && tween.hasTarget(target))
				yield return tween;
			AbstractGoTweenCollection collection = item.tween as AbstractGoTweenCollection;
			if (collection != null)
				foreach (GoTween inner in collection.tweensWithTarget(target))
					yield return inner;
		}
	}

	protected override void setTime(float from, float to)
	{
		// A time line that did not move leaves its tweens alone (e.g. one run back to its start).
		if (_isStarted && from == to)
			return;
		_isStarted = true;

		foreach (TweenFlowItem item in _tweenFlows)
		{
			if (item.tween.state == GoTweenState.Destroyed)
				continue;
			float endTime = item.startTime + item.tween.totalDuration;
			if (to >= from)
			{
				if (to < item.startTime || item.isDone)
					continue;
				item.isStarted = true;
				item.tween.goTo(to - item.startTime);
				if (to >= endTime)
				{
					item.isDone = true;
					item.tween.onComplete();
				}
			}
			else
			{
				if (!item.isStarted || to > endTime)
					continue;
				item.isDone = false;
				item.tween.goTo(to - item.startTime);
			}
		}
	}
}
