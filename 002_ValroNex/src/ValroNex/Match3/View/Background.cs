/*
 * A single initialization call for the background.
 */
namespace ValroNex.Match3.View
{
	public interface Background
	{
		void Initialize();
	}
}
