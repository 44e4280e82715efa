// Stand-in for GoKit's GoTweenChain: tweens and delays one after another.
public class GoTweenChain : AbstractGoTweenCollection
{
	public GoTweenChain append(AbstractGoTween tween)
	{
		insertAt(duration, tween);
		return this;
	}

	public GoTweenChain appendDelay(float delay)
	{
		extendBy(delay);
		return this;
	}
}
