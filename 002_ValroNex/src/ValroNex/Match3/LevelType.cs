/*
 * Level kinds starting at 1; a zero value matches neither member.
 */
namespace ValroNex.Match3
{
	public enum LevelType
	{
		Default = 1,
		SnowAdventureEvent = 2
	}
}
