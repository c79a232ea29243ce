/*
 * Level difficulty, with None as the zero default before Normal and Hard.
 */
namespace ValroNex.Match3
{
	public enum DifficultyLevel
	{
		None,	
		Normal,	
		Hard,	
	}
}
