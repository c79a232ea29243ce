/*
 * Whether possible-move patterns include ones that create bonuses; without is the zero default.
 */
namespace ValroNex.Match3.PossibleMoves
{
	public enum PatternSet
	{
		WithoutCreatingBonuses,
		WithCreatingBonuses
	}
}
