/*
 * A goal with total and done counts, an achieved flag, and an increment by a delta.
 */
namespace ValroNex.Match3
{
	public interface Goal
	{
		int TotalCount { get; }
		int DoneCount { get; }
		
		bool Achieved { get; }

		void IncrementCount(int delta);
	}
}
