/*
 * Returns the number of generated hearts as an int.
 */
namespace ValroNex.Farm
{
	public interface HeartsGenerator
	{
		int GetGeneratedHearts();
	}
}
