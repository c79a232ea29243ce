/*
 * A level's move count and its simple and extra goal numbers.
 */
namespace ValroNex.Match3.Settings
{
	public interface Conditions
	{
		int MovesCount { get; }
		int SimpleGoal { get; }
		int ExtraGoal { get; }
	}
}
