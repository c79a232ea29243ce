/*
 * Names of events; SnowAdventure is the only member, with value 0.
 */
namespace ValroNex.Events
{
	public enum EventName
	{
		SnowAdventure
	}
}
