/*
 * Kinds of pattern used to classify possible moves, numbered from zero in the listed order.
 */
namespace ValroNex.Match3.PossibleMoves
{
	public enum PatternType
	{
		Three,
		Quad,
		Four,
		Cross,
		Five,
		Bonus
	}
}
