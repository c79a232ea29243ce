/*
 * Node positions: four sides, inside, or spawn.
 */
namespace ValroNex.Match3
{
	public enum NodeType
	{
		Top,
		Bottom,
		Left,
		Right,
		Inside,
		Spawn,
	}
}
