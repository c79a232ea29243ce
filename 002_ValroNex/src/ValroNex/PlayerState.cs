/*
 * Reports the player's current location and the one before it.
 */
namespace ValroNex
{
    public interface PlayerState
    {
        PlayerLocation Location { get; }
        PlayerLocation LastLocation { get; }
    }
}
