/*
 * Daily quests mode, producing at most one card. The card shows quest progress while the
 * controller is active and an unlock message while it is not. Its button calls LockOnDogHouse on
 * the controller. It reports a notification when any daily quest is ready.
 */
using System.Linq;
using ValroNex.DailyQuests;

namespace ValroNex.Farm.Aggregator
{
    public sealed class DailyQuestsInfo : AggregatorController.ModeInfo
    {
        [UnityDI.Dependency]
        protected DailyQuestController controller;
        [UnityDI.Dependency]
        protected AggregatorSettings aggrSetting;

        public override bool HasNotifications
        {
            // True as soon as one quest reports IsReady.
            get { return controller.DailyQuests.Any(q => q.IsReady); }
        }

        private AggregatorController.Card GetCard()
        {
            int itemsReady, itemsTotal;
            string objectiveMessage = string.Empty;

            // While locked, the objective is the formatted unlock text. Otherwise it is a
            // localization key.
            if (!controller.IsActive)
            {
                objectiveMessage = GetUnlockMessage();
            }

            else
            {
                objectiveMessage = "aggregator_daily_quests_target";
            }

            // Progress is always read but copied onto the card only when the controller is active.
            controller.GetDailyQuestsProgress(out itemsReady, out itemsTotal);
            var card = new AggregatorController.Card
            {
                Icon = aggrSetting.GetCardIcon(AggregatorMode.DailyQuest),
                Mode = "daily_bonus_caption",
                MessageObjective = objectiveMessage,
                MessageComplete = "aggregator_daily_quests_complete",
                Available = controller.IsActive,
                Show = onComplete =>
                {
                    // The onComplete argument is ignored. A fixed set of arguments and an empty
                    // callback are passed on.
                    controller.LockOnDogHouse(false, true,
                            new UnityEngine.Vector3(-0.42F, -2.5F, 0F),
                            15F, () => { },
                            true,
                            false);
                }
            };

            // Example: 2 of 3 ready gives a "2/3" bar and an incomplete card, while 3 of 3 marks
            // it complete. An inactive card has no progress bar.
            if (controller.IsActive)
            {
                card.ItemsReady = itemsReady;
                card.ItemsTotal = itemsTotal;
                card.IsComplete = (itemsReady == itemsTotal);
            }

            return card;
        }

        private bool CanGetCard()
        {
            var questsViewArray = this.controller.DailyQuests;
            var collectedCount = questsViewArray.Where(x => x.RewardCollected).Count();
            var someQuestRewardsNotCollected = (questsViewArray.Length != collectedCount);
            var completeRewardNotCollected = (this.controller.GetCompleteReward() == null || (this.controller.GetCompleteReward() != null && this.controller.GetCompleteReward().IsCollected == false));
            return someQuestRewardsNotCollected || completeRewardNotCollected;
        }

        private string GetUnlockMessage()
        {
            return string.Format(Strings.Get("aggregator_daily_quests_locked"), controller.LevelsToUnlock);
        }

        /// <summary>
        /// Every read builds a fresh card, so each panel refresh sees current progress.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<AggregatorController.Card> Cards { get { return new[] { GetCard() }; } }
    }
}
