/*
 * Converts the daily quest save state to and from FullSerializer data by hand. TryDeserialize
 * reads timer data, the first-generation flag, the completion reward and a list of quest entries,
 * then rebuilds each quest object from the injected settings asset by its key. TrySerialize writes
 * the same keys back. Dependencies are injected through Core.BuildUp, which TryDeserialize runs
 * first and GetDailyQuestParameters runs again if settings is still null. Nested timer and reward
 * values go through a separate fsSerializer instead of being written field by field here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Discord;
using FullSerializer;
using ValroNex.DailyQuests;
using ValroNex.Extensions;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Wishes;
using UnityEngine;
using UnityDI;

namespace ValroNex.DailyQuests
{
    public class DailyQuestConverter : fsDirectConverter
    {
        /// <summary>
        /// These key strings are shared by TrySerialize and TryDeserialize and end up inside saves,
        /// so renaming one makes the dictionary lookup for the old name throw KeyNotFoundException
        /// when an existing save is loaded.
        /// </summary>
        private const string KEY_TIMER_DATA = "timerData";
        private const string KEY_IS_FIRST_GENERATION = "isFirstGeneration";
        private const string KEY_COMPLETE_REWARD = "completeReward";

        private const string KEY_DAILY_QUESTS = "dailyQuests";
        private const string KEY_DQ_TYPE = "Type";
        private const string KEY_DQ_KEY = "Key";
        private const string KEY_DQ_ITEMS_READY = "ItemsReady";
        private const string KEY_DQ_ITEMS_TOTAL = "ItemsTotal";
        private const string KEY_DQ_REWARD_COLLECTED = "RewardCollected";

        private const string KEY_DQ_RESOURCE_TYPE = "ResourceType";
        private const string KEY_DQ_BOOSTER_TYPE = "BoosterType";

        [Dependency]
        protected DailyQuestSettings settings;
        [Dependency]
        protected SerializationProvider serializationProvider;

        public override Type ModelType
        {
            get { return typeof (DailyQuestControllerState); }
        }

        public DailyQuestConverter ()
        {
        }

        public override fsResult TryDeserialize (fsData data, ref object instance, Type storageType)
        {
            // Injects settings before any quest lookup, because GetFirstAvailableByType reads the
            // settings field directly.
            Core.BuildUp (this);
            if (data.Type != fsDataType.Object)
                return fsResult.Fail ("Expected object fsData type but got " + data.Type);

            var dailyQuestsState = (DailyQuestControllerState) instance;
            var dict = data.AsDictionary;

            //Deserialize timer data
            var serializer = new fsSerializer();
            // A ready TimerDataImpl is passed in as the target instance and the result is cast
            // back to TimerDataImpl, so whatever the deserializer returns must be of that concrete
            // type.
            object timerDataOut = new TimerManager.TimerDataImpl();
            serializer.TryDeserialize (dict[KEY_TIMER_DATA], typeof(TimerData), ref timerDataOut);
            dailyQuestsState.timerData = (TimerManager.TimerDataImpl) timerDataOut;
            dailyQuestsState.isFirstGeneration = dict[KEY_IS_FIRST_GENERATION].AsBool;

            object rewardOut = null;
            serializer.TryDeserialize(dict[KEY_COMPLETE_REWARD], typeof(DailyQuestsCompleteReward), ref rewardOut);
            dailyQuestsState.completeReward = (DailyQuestsCompleteReward) rewardOut;

            //Deserialize daily quests
            var dailyQuests = new List<DailyQuest>();
            var dailyList = dict[KEY_DAILY_QUESTS].AsList;
            var questNum = 1;
            foreach (var item in dailyList)
            {
                var dailyQuestDict = item.AsDictionary;
                // Quest type is stored by enum name, so values can be renumbered without breaking
                // saves, but an unknown name makes Enum.Parse throw. When the saved key is null,
                // the key comes from the settings block that matches the entry's position: a
                // second entry of type UseBooster takes the first UseBooster item in
                // SecondBlockItems.
                var questType = (DailyQuestType) Enum.Parse(typeof(DailyQuestType), dailyQuestDict[KEY_DQ_TYPE].AsString);

                //Key is nullable; setting default key
                var key = dailyQuestDict[KEY_DQ_KEY].IsNull ? GetFirstAvailableByType(questNum, questType) : dailyQuestDict[KEY_DQ_KEY].AsString;

                // Counts are stored as 64-bit numbers and narrowed to int here.
                var itemsReady = (int) dailyQuestDict[KEY_DQ_ITEMS_READY].AsInt64;
                var itemsTotal = (int) dailyQuestDict[KEY_DQ_ITEMS_TOTAL].AsInt64;
                var rewardCollected = dailyQuestDict[KEY_DQ_REWARD_COLLECTED].AsBool;

                DailyQuest dailyQuest = null;

                // The saved type only decides which extra field is read. The class of the quest
                // object is chosen in GenerateDailyQuest from the type of the settings item found
                // by key.
                switch (questType)
                {
                    case DailyQuestType.CollectRandomChips :
                            var resourceType = (Resource) Enum.Parse(typeof(Resource), dailyQuestDict[KEY_DQ_RESOURCE_TYPE].AsString);
                            dailyQuest = GenerateDailyQuest(key, itemsReady, resourceType);
                            break;
                    case DailyQuestType.UseBooster:
                            var boosterType = (BoosterType) Enum.Parse(typeof(BoosterType), dailyQuestDict[KEY_DQ_BOOSTER_TYPE].AsString);
                            dailyQuest = GenerateDailyQuest(key, itemsReady, boosterType: boosterType);
                            break;
                    default:
                        dailyQuest = GenerateDailyQuest(key, itemsReady);
                        break;
                }

                // RewardCollected is set after construction because GenerateDailyQuest passes only
                // settings, progress and the resource or booster.
                dailyQuest.RewardCollected = rewardCollected;
                dailyQuests.Add(dailyQuest);
                questNum++;
            }

            dailyQuestsState.dailyQuests = dailyQuests.ToArray();
            // Set to true only when exactly three entries were loaded; two or four both leave it
            // false.
            dailyQuestsState.isEnoughQuests = dailyQuests.Count == 3;

            instance = dailyQuestsState;

            return fsResult.Success;
        }

        /// <summary>
        /// Maps entry position 1, 2 or 3 to the first, second or third settings block and returns
        /// the key of that block's first item with the given type. Any other position leaves the
        /// block null, so null is returned; a block with no item of that type makes First throw
        /// InvalidOperationException.
        /// </summary>
        private string GetFirstAvailableByType (int questNum, DailyQuestType dailyQuestType)
        {
            DailyQuestSettings.Item[] dailyQuestSettings = null;
            switch (questNum)
            {
                case 1:
                    dailyQuestSettings = settings.FirstBlockItems;
                    break;
                case 2:
                    dailyQuestSettings = settings.SecondBlockItems;
                    break;
                case 3:
                    dailyQuestSettings = settings.ThirdBlockItems;
                    break;
            }

            return dailyQuestSettings?.First(item => item.type.Equals(dailyQuestType)).key;
        }

        /// <summary>
        /// Writes each quest as a dictionary holding its key, type name, progress, reward flag and
        /// total, plus a resource or booster name for the two types that carry one. It then adds
        /// the timer data, the quest list, the first-generation flag and the completion reward.
        /// </summary>
        public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            serialized = null;
            var dailyQuestsState = (DailyQuestControllerState) instance;
            var dailyQuestsStateDict = new Dictionary<string, fsData>();
            var dailyQuestsWrap = new List<fsData>();

            foreach (var dailyQuest in dailyQuestsState.dailyQuests)
            {
                var dictItem = new Dictionary<string, fsData>();
                dictItem.Add(KEY_DQ_KEY, new fsData(dailyQuest.Key));
                dictItem.Add(KEY_DQ_TYPE, new fsData(dailyQuest.Type.ToString()));
                dictItem.Add(KEY_DQ_ITEMS_READY, new fsData(dailyQuest.ItemsReady));
                dictItem.Add(KEY_DQ_REWARD_COLLECTED, new fsData(dailyQuest.RewardCollected));
                dictItem.Add(KEY_DQ_ITEMS_TOTAL, new fsData(dailyQuest.ItemsTotal));

                switch (dailyQuest.Type)
                {
                    case DailyQuestType.CollectRandomChips:
                        // Only these two types get an extra field, and TryDeserialize reads
                        // ResourceType or BoosterType back for exactly the same two types.
                        dictItem.Add(KEY_DQ_RESOURCE_TYPE, new fsData((dailyQuest as ChipMatchedQuest).ResourceType.ToString()));
                        break;
                    case DailyQuestType.UseBooster:
                        dictItem.Add(KEY_DQ_BOOSTER_TYPE, new fsData((dailyQuest as UseBoosterQuest).BoosterType.ToString()));
                        break;
                }

                dailyQuestsWrap.Add(new fsData(dictItem));
            }

            var timerDataOut = new fsData();
            var serializer = new fsSerializer ();
            // Timer data is written with TimerData as the storage type, the same type
            // TryDeserialize passes when reading it back.
            serializer.TrySerialize (typeof(TimerData), dailyQuestsState.timerData, out timerDataOut);
            dailyQuestsStateDict.Add (KEY_TIMER_DATA, timerDataOut);
            dailyQuestsStateDict.Add (KEY_DAILY_QUESTS, new fsData(dailyQuestsWrap));
            dailyQuestsStateDict.Add(KEY_IS_FIRST_GENERATION, new fsData(dailyQuestsState.isFirstGeneration));

            var rewardOut = new fsData();
            serializer.TrySerialize(typeof (DailyQuestsCompleteReward), dailyQuestsState.completeReward, out rewardOut);
            dailyQuestsStateDict.Add(KEY_COMPLETE_REWARD, rewardOut);

            serialized = new fsData(dailyQuestsStateDict);
            return fsResult.Success;
        }

        /// <summary>
        /// Looks up the settings item for the key, resolves the quest class registered for that
        /// item's type, and asks the class for an object with the progress and, for the two typed
        /// quests, the resource or booster. Resource.Nothing and BoosterType.DeleteChip are passed
        /// on only when the item's type selects that argument.
        /// </summary>
        private DailyQuest GenerateDailyQuest(string key, int itemsReady, Resource resource = Resource.Nothing,
            BoosterType boosterType = BoosterType.DeleteChip)
        {
            // This local shadows the injected settings field, which is why the class lookup goes
            // through this.settings.
            var settings = GetDailyQuestParameters(key);
            var questType = settings.type;
            var questClass = this.settings.GetQuestClass(questType);
            if (questClass == null) return null;

            DailyQuest quest = null;
            switch (questType)
            {
                case DailyQuestType.CollectRandomChips:
                    quest = questClass.GetObject(settings, itemsReady, resource) as DailyQuest;
                    break;
                case DailyQuestType.UseBooster:
                    quest = questClass.GetObject(settings, itemsReady, boosterType) as DailyQuest;
                    break;
                default:
                    quest = questClass.GetObject(settings, itemsReady) as DailyQuest;
                    break;
            }

            return quest;
        }

        /// <summary>
        /// Returns the settings item with this key through FindSettings, injecting dependencies on
        /// demand while the field is still null.
        /// </summary>
        private DailyQuestSettings.Item GetDailyQuestParameters (string key)
        {
            if (settings == null)
            {
                Core.BuildUp(this);
            }
            var param = settings.FindSettings (key);
            return param;
        }

        /// <summary>
        /// FullSerializer calls this to get the object that TryDeserialize then fills, so the
        /// defaults of the new state are overwritten by the saved values.
        /// </summary>
        public override object CreateInstance(fsData data, Type storageType)
        {
            return new DailyQuestControllerState();
        }
    }
}
