/*
 * Player locations, numbered from one, so zero, the default for this enum, is not a named member.
 */
namespace ValroNex
{
    public enum PlayerLocation
    {
        Farm = 1,
        SnowAdventureEvent = 2,
    }
}
