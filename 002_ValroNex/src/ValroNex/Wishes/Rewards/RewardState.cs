/*
 * Groups a pending reward, a pending booster reward item and whether the last level was won.
 */
namespace ValroNex.Wishes.Rewards {

	public class RewardState {
		public Reward pendingReward;
		public BoosterRewardSequence.Item pendingBoosterReward;
		public bool lastLevelWon;
	}
}
