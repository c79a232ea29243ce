/*
 * Blocker kinds on a cell, with None as the zero default.
 */
namespace ValroNex.Match3
{
	public enum BlockerType
	{
		None,
		Chain,
		Stone,
		SuperStone,
		Bush,
		SurpriseBox,
	}
}
