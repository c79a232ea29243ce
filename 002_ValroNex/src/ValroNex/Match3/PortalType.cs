/*
 * Portal direction, Out at zero and In at one.
 */
namespace ValroNex.Match3
{
	public enum PortalType
	{
		Out,
		In,
	}
}
