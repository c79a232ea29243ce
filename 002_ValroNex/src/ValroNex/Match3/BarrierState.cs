/*
 * Two barrier states; Stop is zero and so the default.
 */
namespace ValroNex.Match3
{
	public enum BarrierState
	{
		Stop,
		Break
	}
}
