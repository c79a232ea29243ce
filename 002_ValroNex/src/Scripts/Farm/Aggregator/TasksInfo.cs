/*
 * Farm tasks mode. It yields a building quest card and then an animal quest card, each only when
 * that quest exists. Both come from GetBasicTaskCard, then get an unlock check against the saga
 * level and a mini icon from the quest's building or objective type. The objective text is the
 * quest's enough-resources key once LevelsToFinish reaches 0 or below, and otherwise a counter
 * string filled with the levels left. A notification is reported when either quest is in the Ready
 * state.
 */
using Discord;
using ValroNex.FarmQuests;
using UnityEngine;
using ValroNex.Farm.Settings;
using ValroNex.Saga;

namespace ValroNex.Farm.Aggregator
{
    public sealed class TasksInfo : AggregatorController.ModeInfo
    {
        [UnityDI.Dependency]
        protected FarmQuestControllerForUi tasks;
        [UnityDI.Dependency]
        protected FarmSettings farmSettings;
        [UnityDI.Dependency]
        protected Reference<FarmQuestIcons> iconsRef;
        [UnityDI.Dependency]
        protected SagaInfo sagaInfo;

        private const string MODE_KEY = "farm_quest_window_header";
        private const string TASK_KEY = "aggregator_farm_task";
        private const string COMPLETE_KEY = "aggregator_farm_task_complete";
        private const string TASK_COUNTER = "aggregator_farm_task_counter";

        /// <summary>
        /// Both quests are read live from the controller on every access and may be null.
        /// </summary>
        private FarmQuest Animal { get { return tasks.AnimalQuest; } }
        private FarmQuest Build { get { return tasks.BuildingQuest; } }

        public override bool HasNotifications
        {
            get
            {
                var canShowAnimalQuest = (Animal != null && Animal.State == FarmQuestState.Ready);
                var canShowBuildingQuest = (Build != null && Build.State == FarmQuestState.Ready);
                var hasNotification = (canShowAnimalQuest || canShowBuildingQuest);
                return hasNotification;
            }
        }

        /// <summary>
        /// For 1 level or fewer, the last character of the localized counter format is dropped. For
        /// 2 or more, the full format is used.
        /// </summary>
        private string GetTaskFormat(int levels)
        {
            var format = Strings.Get(TASK_COUNTER);
            if (levels <= 1) format = format.Substring(0, format.Length - 1);
            return format;
        }

        /// <summary>
        /// The order is fixed as building first, then animal. AggregatorPanel matches existing
        /// views to cards by position.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<AggregatorController.Card> Cards
        {
            get
            {
                var cards = new System.Collections.Generic.List<AggregatorController.Card>();

                if (Build != null)
                {
                    var buildCard = GetBuildingCard();
                    cards.Add(buildCard);
                }                

                if (Animal != null)
                {
                    var animalCard = GetAnimalCard();
                    cards.Add(animalCard);
                }

                return cards;
            }
        }

        private AggregatorController.Card GetAnimalCard()
        {
            var quest = Animal;
            var card = GetBasicTaskCard(quest);
            // Example: an unlock level of 10 with ProceedLevel 7 gives a locked card, with the
            // unlock message filled in with 3.
            card.Available = (sagaInfo.ProceedLevel >= farmSettings.AnimalQuestsUnlockLevel);
            if (!card.Available)
            {
                card.MessageObjective = GetUnlockMessage(farmSettings.AnimalQuestsUnlockLevel - sagaInfo.ProceedLevel);
            }
            // The mini icon comes from the animal quest's objective type.
            card.MiniIcon = iconsRef.Value.GetPanelIcon((quest as AnimalQuest).ObjectiveType);
            
            return card;
        }

        private AggregatorController.Card GetBuildingCard()
        {
            var quest = Build;
            var icons = iconsRef.Value;
            var card = GetBasicTaskCard(quest);
            card.Available = (sagaInfo.ProceedLevel >= farmSettings.BuildingQuestsUnlockLevel);
            if (!card.Available)
            {
                card.MessageObjective = GetUnlockMessage(farmSettings.BuildingQuestsUnlockLevel - sagaInfo.ProceedLevel);
            }
            // The mini icon comes from the building quest's building type.
            card.MiniIcon = iconsRef.Value.GetBuildingIcon((quest as BuildingQuest).BuildingType);

            return card;
        }

        private string GetUnlockMessage(int levelsToUnlock)
        {
            // Reuses the calendar's locked-message key for the levels-to-unlock text.
            return string.Format(Strings.Get("aggregator_calendar_locked"), levelsToUnlock);
        }

        private AggregatorController.Card GetBasicTaskCard(FarmQuest quest)
        {
            var levelsToFinish = quest.LevelsToFinish();
            // Example: LevelsToFinish 3 gives the full counter format filled with 3.
            // LevelsToFinish 0 gives the quest's enough-resources key.
            string firstMessage = levelsToFinish <= 0 ? quest.ObjectiveKeyEnoughResources : string.Format(GetTaskFormat(levelsToFinish), levelsToFinish);
            var card = new AggregatorController.Card
            {
                Icon = iconsRef.Value.GetPanelIcon(quest.QuestGiver),
                Mode = MODE_KEY,
                MessageObjective = firstMessage,
                MessageComplete = COMPLETE_KEY,
                Available = true,
                IsComplete = (quest.State == FarmQuestState.Ready),
                IsEnoughResources = (quest.State == FarmQuestState.EnoughResources),
                Show = quest.ShowQuestWindow,
            };
            return card;
        }
    }
}
