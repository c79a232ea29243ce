/*
 * Tutorial flash light shape kinds, numbered implicitly from zero.
 */
namespace ValroNex.Tutorial
{
	public enum FlashLightType
	{
		Default,
		Match3,
		Match4,
		Match4Ver,
		Match5,
		MatchSquare,
		MatchRoads,
		Circle
	}
}
