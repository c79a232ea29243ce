/*
 * Moves to the player's location or to the last one.
 */
namespace ValroNex.SceneLoading
{
	public interface SceneTransfer
	{
		void GoToPlayerLocation();
		void GoToLastPlayerLocation();
	}
}
