/*
 * Builds a level's reward from its reward settings, paying extra coins for each move the player
 * had left.
 */
using ValroNex.Match3.Settings;
namespace ValroNex.Rewards
{
    public class Match3RewardSet:BaseRewardSet,UserReward
    {
        public Match3RewardSet(ValroNex.Match3.Settings.Rewards settings, int remainingMoves)
        {
            Box = settings.Box;
            BaseCoins = settings.Coins;
            // For example, 5 moves left at 10 coins per move gives a 50-coin bonus, which Coins
            // adds to BaseCoins; zero moves left gives no bonus.
            BonusCoinsForRemainingMoves = remainingMoves * settings.BonusCoinsPerMove;
        }
        public override RewardBox Box { get; protected set; }
        public override int Coins { get { return BaseCoins + BonusCoinsForRemainingMoves; } }
        public override int BaseCoins { get; protected set; }
        public override int BonusCoinsForRemainingMoves { get; protected set; }
    }
}
