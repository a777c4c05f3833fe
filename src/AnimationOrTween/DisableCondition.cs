/*
 * Signed like Direction: -1 after reverse, 1 after forward, 0 for no disabling.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
