/*
 * A three-state answer on launching a queue. DontKnow is 0, so it is the default value of the
 * enum.
 */
namespace ValroNex.Farm
{
	public enum QueueLaunchDecision
	{
		DontKnow,
		No,
		Yes
	}
}
