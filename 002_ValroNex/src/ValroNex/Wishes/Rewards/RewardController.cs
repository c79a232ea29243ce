namespace ValroNex.Wishes.Rewards
{
    /// <summary>The farm's side of a match-3 level: what a won level pays into the barn.</summary>
    public interface RewardController : DefaultRewardController
    {
        void NotifyMatch3Won(int extraDiamonds = 0);
        void NotifyMatch3Lost();
        int GetCoinReward();
    }
}
