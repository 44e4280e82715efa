// Stand-in for GoKit's Go: the tween manager. A MonoBehaviour on a hidden object kept across
// scenes (made on first use) whose Update moves every running tween by Time.deltaTime; completed
// tweens are dropped (unless autoRemoveOnComplete is off), destroyed ones too.
// AllKill is the game's own addition to Go: it destroys every tween.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
	private static Go _instance;

	private readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();

	private static Go instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("GoKit");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<Go>();
			}
			return _instance;
		}
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;
		// A copy: completion handlers add and kill tweens.
		foreach (AbstractGoTween tween in _tweens.ToArray())
		{
			if (tween.state == GoTweenState.Destroyed)
			{
				_tweens.Remove(tween);
				continue;
			}
			if (tween.state != GoTweenState.Running || !_tweens.Contains(tween))
				continue;
			if (tween.update(deltaTime) && tween.autoRemoveOnComplete)
				_tweens.Remove(tween);
		}
	}

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	internal static void addTween(AbstractGoTween tween)
	{
		if (!instance._tweens.Contains(tween))
			instance._tweens.Add(tween);
	}

	// The running tweens on the target; with traverseCollections, also those inside collections.
	public static List<GoTween> tweensWithTarget(object target, bool traverseCollections = false)
	{
		List<GoTween> list = new List<GoTween>();
		if (_instance == null)
			return list;
		foreach (AbstractGoTween tween in _instance._tweens)
		{
			if (tween.state == GoTweenState.Destroyed)
				continue;
			GoTween goTween = tween as GoTween;
			if (goTween != null && goTween.hasTarget(target))
				list.Add(goTween);
			AbstractGoTweenCollection collection = tween as AbstractGoTweenCollection;
			if (traverseCollections && collection != null)
				list.AddRange(collection.tweensWithTarget(target));
		}
		return list;
	}

	public static void killAllTweensWithTarget(object target)
	{
		foreach (GoTween tween in tweensWithTarget(target, true))
			tween.destroy();
	}

	public static void AllKill()
	{
		if (_instance == null)
			return;
		foreach (AbstractGoTween tween in _instance._tweens)
			tween.destroy();
		_instance._tweens.Clear();
	}
}
