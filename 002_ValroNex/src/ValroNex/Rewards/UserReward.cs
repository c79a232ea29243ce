/*
 * A reward that holds only a coin amount.
 */
namespace ValroNex.Rewards
{
	public interface UserReward
	{
		int Coins { get; }
	}
}
