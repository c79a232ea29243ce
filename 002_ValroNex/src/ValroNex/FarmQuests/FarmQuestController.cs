/*
 * Tracks the player's farm quest progress: one animal quest and one building quest at a time, each
 * chosen by an index into the arrays of the injected settings, with the progress saved through
 * DataController. Quest objects are built from the settings entry at the saved index and cached
 * until Complete or a cheat reset clears the cache, so the next read builds the quest for the new
 * index. Each quest object gets the controller in its constructor, and the internal methods read
 * and write that quest's viewed and done flags. Every change is saved at once. Done and completed
 * changes also raise Updated.
 */
using System;
using System.Collections.Generic;
using Discord;
using UnityDI;

namespace ValroNex.FarmQuests
{
    public class FarmQuestControllerState
    {
        /// <summary>
        /// Index into settings.animalQuests; once it reaches the array length there is no current
        /// animal quest and AnimalQuest returns null.
        /// </summary>
        public int animalQuestIndex;
        public int buildingQuestIndex;
        /// <summary>
        /// Set by SetDone and cleared together with the index step in Complete, so it always refers
        /// to the quest at the current index.
        /// </summary>
        public bool animalQuestDone;
        public bool buildingQuestDone;
        /// <summary>
        /// Keys such as "animal_2" or "building_0" of quests already seen; entries are only ever
        /// added, so after a cheat reset the quests at index 0 still count as viewed.
        /// </summary>
        public List<string> viewedQuests = new List<string>();
    }

    /// <summary>The current animal task and building task, in the order of the farm quests settings; saved as "farmQuests".</summary>
    [InjectableObject(default(InjectableScope), new Type[] { typeof(FarmQuestControllerForUi), typeof(FarmQuestControllerForCheater), typeof(FarmQuestController), typeof(UIContentUpdater) }, null)]
    public class FarmQuestController : DataController<FarmQuestControllerState>, FarmQuestControllerForUi, FarmQuestControllerForCheater, UIContentUpdater
    {
        [Dependency] protected FarmQuestsSettings settings;

        // Cached quest objects; null means the next property read builds one from the saved index.
        private AnimalQuest animalQuest;
        private BuildingQuest buildingQuest;

        /// <summary>Called when a quest is done or replaced by the next.</summary>
        public Action Updated { get; set; }

        protected override string componentName
        {
            get { return "farmQuests"; }
        }

        protected override FarmQuestControllerState CreateDefaultState()
        {
            return new FarmQuestControllerState();
        }

        protected override void Init()
        {
            // Clearing the caches makes the first reads rebuild the quests from the saved indices.
            animalQuest = null;
            buildingQuest = null;
        }

        public AnimalQuest AnimalQuest
        {
            get
            {
                // Example: with three animal quests and index 3 the bounds check fails, nothing is
                // built, and the null result is skipped by Quests and every badge check.
                if (animalQuest == null && settings.animalQuests != null && Data.animalQuestIndex < settings.animalQuests.Length)
                {
                    animalQuest = new AnimalQuest(settings.animalQuests[Data.animalQuestIndex], this);
                }
                return animalQuest;
            }
        }

        public BuildingQuest BuildingQuest
        {
            get
            {
                if (buildingQuest == null && settings.buildingQuests != null && Data.buildingQuestIndex < settings.buildingQuests.Length)
                {
                    buildingQuest = new BuildingQuest(settings.buildingQuests[Data.buildingQuestIndex], this);
                }
                return buildingQuest;
            }
        }

        // Yields zero, one or two quests; the badge properties and ClickTasksButton all walk this
        // sequence.
        private IEnumerable<FarmQuest> Quests
        {
            get
            {
                if (AnimalQuest != null)
                {
                    yield return AnimalQuest;
                }
                if (BuildingQuest != null)
                {
                    yield return BuildingQuest;
                }
            }
        }

        public bool HasReadyNotifications
        {
            get { return AnyQuest(FarmQuestState.Ready); }
        }

        public bool HasEnoughResourcesNotifications
        {
            get { return AnyQuest(FarmQuestState.EnoughResources); }
        }

        public bool HasNewTasks
        {
            get
            {
                // Stops at the first current quest that is not viewed.
                foreach (var quest in Quests)
                {
                    if (!quest.IsViewed)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private bool AnyQuest(FarmQuestState state)
        {
            foreach (var quest in Quests)
            {
                if (quest.State == state)
                {
                    return true;
                }
            }
            return false;
        }

        public void ClickTasksButton()
        {
            // Each quest that was not yet viewed adds its key and triggers one save.
            foreach (var quest in Quests)
            {
                SetViewed(quest);
            }
        }

        private string Key(FarmQuest quest)
        {
            // The key is built from the kind and the current saved index, not from the quest
            // object, so the animal quest at index 2 gives "animal_2".
            return quest is AnimalQuest ? "animal_" + Data.animalQuestIndex : "building_" + Data.buildingQuestIndex;
        }

        internal bool IsViewed(FarmQuest quest)
        {
            return Data.viewedQuests.Contains(Key(quest));
        }

        internal void SetViewed(FarmQuest quest)
        {
            // The check keeps duplicate keys out of the list and skips the save when nothing
            // changes.
            if (!IsViewed(quest))
            {
                Data.viewedQuests.Add(Key(quest));
                Save();
            }
        }

        internal bool IsDone(FarmQuest quest)
        {
            return quest is AnimalQuest ? Data.animalQuestDone : Data.buildingQuestDone;
        }

        internal void SetDone(FarmQuest quest)
        {
            if (quest is AnimalQuest)
            {
                Data.animalQuestDone = true;
            }
            else
            {
                Data.buildingQuestDone = true;
            }
            Save();
            NotifyUpdated();
        }

        /// <summary>The quest's reward is taken: the next quest of its kind comes.</summary>
        internal void Complete(FarmQuest quest)
        {
            // Example: index 0 becomes 1 and the cache is dropped, so the next read of AnimalQuest
            // builds from animalQuests[1]. Completing the last entry leaves the quest null.
            if (quest is AnimalQuest)
            {
                Data.animalQuestIndex++;
                Data.animalQuestDone = false;
                animalQuest = null;
            }
            else
            {
                Data.buildingQuestIndex++;
                Data.buildingQuestDone = false;
                buildingQuest = null;
            }
            Save();
            NotifyUpdated();
        }

        private void NotifyUpdated()
        {
            // Updated may have no subscriber.
            if (Updated != null)
            {
                Updated();
            }
        }

        // Unlike Complete, the cheat resets save without raising Updated.
        public void ResetAnimalQuests_Cheater()
        {
            Data.animalQuestIndex = 0;
            Data.animalQuestDone = false;
            animalQuest = null;
            Save();
        }

        public void ResetBuildingQuests_Cheater()
        {
            Data.buildingQuestIndex = 0;
            Data.buildingQuestDone = false;
            buildingQuest = null;
            Save();
        }
    }
}
