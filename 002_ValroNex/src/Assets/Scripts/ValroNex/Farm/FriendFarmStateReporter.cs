/*
 * Reports whether the animals on a friend's farm are hungry.
 */
namespace ValroNex.Farm
{
	public interface FriendFarmStateReporter
	{
		bool IsAnimalsHungry { get; }
	}
}
