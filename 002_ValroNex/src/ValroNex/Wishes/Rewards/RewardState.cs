namespace ValroNex.Wishes.Rewards {
	using OC;

	public class RewardState {
		public Reward pendingReward;
		public BoosterRewardSequence.Item pendingBoosterReward;
		public bool lastLevelWon;
	}
}
