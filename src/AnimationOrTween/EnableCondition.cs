/*
 * Two choices, valued 0 and 1: do nothing, or enable and then play.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
