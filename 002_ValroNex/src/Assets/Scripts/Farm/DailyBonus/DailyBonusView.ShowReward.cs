using UnityEngine;

namespace ValroNex.Farm.DailyBonus
{
    public partial class DailyBonusView
    {
        /// <summary>Drops the opened gift's reward (diamonds or a booster) by the gift box.</summary>
        private void OnShowReward(Reward reward)
        {
            var coinType = reward.Type == RewardType.Diamond
                ? CoinView.CoinType.Diamonds
                : (CoinView.CoinType)((int)CoinView.CoinType.Booster_DeleteChips + (int)reward.Type - (int)RewardType.Booster_DeleteChip);
            farmViewResources.Value.SpawnBonusObjects(rewardBox.transform.position, Vector3.zero, 2f, coinType, reward.Count, null);
        }
    }
}
