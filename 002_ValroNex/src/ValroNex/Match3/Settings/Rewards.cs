/*
 * Level rewards: base coins, bonus coins per move, and a reward box.
 */
namespace ValroNex.Match3.Settings
{
	public interface Rewards
	{
		int Coins { get; }

		int BonusCoinsPerMove { get; }

		RewardBox Box { get; }
	}

}
