/*
 * Stores the bonus for finishing every daily quest: a serializable reward box type, a count and a
 * collected flag. The controller builds it from settings on each regeneration and calls Collect
 * once all quests are ready.
 */
using ValroNex.Match3.Settings;
using UnityEngine;

namespace ValroNex.DailyQuests
{
    [System.Serializable]
    public class DailyQuestsCompleteReward
    {
        [SerializeField] private string rewardType;
        [SerializeField] private int rewardCount;
        [SerializeField] private bool collected;
        
        public DailyQuestsCompleteReward()
        {
            rewardType = string.Empty;
            rewardCount = 0;
            collected = false;
        }

        public DailyQuestsCompleteReward(DailyQuestSettings.CompleteReward rewardSettings, bool collected = false)
        {
            rewardType = rewardSettings.rewardBoxType;
            rewardCount = rewardSettings.rewardNumber;
            this.collected = collected;
        }

        public string RewardType => rewardType;
        public int RewardCount => rewardCount;
        public bool IsCollected => collected;
        
        /// <summary>
        /// Marks the reward collected first, then builds the box from the stored type and count and
        /// executes it with the "dailyquest" argument.
        /// </summary>
        public void Collect()
        {
            collected = true;
            var rewardBoxFactory = new RewardBoxFactory();
            var box = rewardBoxFactory.GetRewardBox(rewardType, rewardCount);
            box.Execute("dailyquest");
        }
    }
}
