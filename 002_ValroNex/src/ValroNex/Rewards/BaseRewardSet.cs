/*
 * Holds a level's reward: a chest box plus coins, with total coins computed from the base amount
 * and the leftover-move bonus.
 */
using ValroNex.Match3.Settings;

namespace ValroNex.Rewards
{
    public class BaseRewardSet
    {
        public BaseRewardSet()
        {
            BaseCoins = 0;
            BonusCoinsForRemainingMoves = 0;
            // Starts as no chest and zero coins.
            Box=RewardBoxFactory.NoneReward;
        }
        public virtual RewardBox Box { get; protected set; }
        public virtual int Coins { get { return BaseCoins + BonusCoinsForRemainingMoves; } }
        public virtual int BaseCoins { get; protected set; }
        public virtual int BonusCoinsForRemainingMoves { get; protected set; }
    }
}
