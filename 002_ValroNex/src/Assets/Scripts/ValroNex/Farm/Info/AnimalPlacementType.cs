/*
 * Placement kinds for an animal. Default is 0 and so is the default value.
 */
namespace ValroNex.Farm.Info
{
	public enum AnimalPlacementType
	{
		Default,
		IgnoredByCounter
	}
}
