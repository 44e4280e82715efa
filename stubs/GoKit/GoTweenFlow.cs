// Stand-in for GoKit's GoTweenFlow: tweens inserted at given times of one time line.
public class GoTweenFlow : AbstractGoTweenCollection
{
	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		insertAt(startTime, tween);
		return this;
	}
}
