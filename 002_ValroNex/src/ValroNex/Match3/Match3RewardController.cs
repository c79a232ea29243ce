/*
 * Reward handling over a level's life: start of play, a win with extra coins, a loss, a quit, and
 * reading or showing the reward.
 */
using ValroNex.Wishes.Rewards;

namespace ValroNex.Match3
{
	public interface Match3RewardController
	{
		void OnLevelWon(int extraCoin);
		void OnLevelLose();
		void OnLevelQuit();
		
		Reward GetReward();
		void ShowReward();
		int GetMoneyReward();
		void OnStartPlay();
	}
}
