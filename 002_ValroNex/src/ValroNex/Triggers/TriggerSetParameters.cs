/*
 * Keys for set-valued trigger parameters, tested through IsContainedInSet.
 */
namespace ValroNex.Triggers
{
	public enum TriggerSetParameters
	{
		used_interaction_tutorials = 1443727785
	}
}
