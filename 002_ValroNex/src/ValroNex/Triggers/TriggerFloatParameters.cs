/*
 * Declares an enum of trigger float parameters that has no members.
 */
namespace ValroNex.Triggers
{
	public enum TriggerFloatParameters
	{
	}
}
