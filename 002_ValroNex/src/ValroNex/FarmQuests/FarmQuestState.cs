/*
 * Quest progress states, from lacking resources to having them to ready, plus an invalid marker.
 */
namespace ValroNex.FarmQuests
{
	public enum FarmQuestState
	{
		NotEnoughResources,
		EnoughResources,
		Ready,
		Invalid
	}
}
