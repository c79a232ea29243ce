/*
 * Hidden object sizes from Undefined at zero to Large at three.
 */
namespace ValroNex.Match3.PositionMechanics.HiddenObjects
{
	public enum Size
	{
		Undefined = 0,
		Small = 1,
		Medium = 2,
		Large = 3
	}
}
