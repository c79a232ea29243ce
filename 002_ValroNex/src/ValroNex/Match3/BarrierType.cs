/*
 * Barrier kinds; None is zero and the default, and Ice is the only other member.
 */
namespace ValroNex.Match3
{
	public enum BarrierType
	{
		None,
		Ice
	}
}
