/*
 * ScriptableObject holding daily quest tuning: three blocks of candidate quest items plus mock
 * items, unlock and visible levels, the generation cooldown, reward views, the completion reward
 * and a list mapping each quest type to a quest class. Unity's deserialization callback turns that
 * list into a dictionary, which GetQuestClass reads. FindSettings searches the item arrays by key.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Discord;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Wishes;
using ValroNex.App;

namespace ValroNex.DailyQuests
{
    [CreateAssetMenu(fileName = "DailyQuestSettings", menuName = "ValroNex/DailyQuests/Settings")]
    [InjectableAsset(InjectableScope.Global, "DailyQuestSettings", AssetBundle = "common/base_db")]
    public class DailyQuestSettings : ScriptableObject, ISerializationCallbackReceiver
    {
        /// <summary>
        /// One quest definition, found by its key. Its type selects the quest class, and the whole
        /// item is handed to that class when a quest is built.
        /// </summary>
        [Serializable]
        public class Item
        {
            public string key;
            public DailyQuestType type;
            public int intParameter1;
            public int intParameter2;
            public string descriptionKey;
            public BoosterType boosterTypeParameter;

            public string rewardBoxType;
            public int rewardNumber;

            public Sprite icon;
        }

        [Serializable]
        public class RewardView
        {
            public string key;
            public Sprite sprite;
            /// <summary>
            /// Defaults to 67 by 67 for a newly created entry.
            /// </summary>
            public Vector2 size = new Vector2(67.0f, 67.0f);
        }

        [SerializeField, Tooltip("Hours for daily quest generation cooldown")]
        private int cooldown;

        [SerializeField]
        private Item[] firstBlockItems;
        [SerializeField]
        private Item[] secondBlockItems;
        [SerializeField]
        private Item[] thirdBlockItems;

        [SerializeField]
        private int unlockLevel;
        [SerializeField]
        private int visibleLevel;

        [SerializeField]
        private Item[] mockItems;

        [SerializeField]
        protected List<RewardView> rewardsViews;

        [Serializable]
        public class QuestTypeClass
        {
            [SerializeField]
            public DailyQuestType questType;
            [SerializeField, TypeReferenceBase(typeof(DailyQuest))]
            public TypeReference questClass;
        }

        [SerializeField, OneLineProperty]
        private QuestTypeClass[] questClassList;

        /// <summary>
        /// Not serialized by Unity; it is rebuilt from questClassList every time the asset is
        /// deserialized.
        /// </summary>
        [NonSerialized]
        private Dictionary<DailyQuestType, TypeReference> questClassMap;

        public Item[] FirstBlockItems
        {
            get { return firstBlockItems; }
        }

        public Item[] SecondBlockItems
        {
            get { return secondBlockItems; }
        }

        public Item[] ThirdBlockItems
        {
            get { return thirdBlockItems; }
        }

        public int UnlockLevel
        {
            get { return unlockLevel; }
        }

        public int VisibleLevel
        {
            get { return visibleLevel; }
        }

        public Item[] MockItems
        {
            get { return mockItems; }
        }

        /// <summary>
        /// Searches the first, second and third blocks, then the mock items, and returns the first
        /// item whose key matches. A key repeated in an earlier array therefore hides the later
        /// ones, and null comes back when nothing matches.
        /// </summary>
        public Item FindSettings(string key)
        {
            return FirstBlockItems.FirstOrDefault(x => x.key.Equals(key))
                ?? SecondBlockItems.FirstOrDefault(x => x.key.Equals(key))
                ?? ThirdBlockItems.FirstOrDefault(x => x.key.Equals(key))
                ?? MockItems.FirstOrDefault(x => x.key.Equals(key));
        }

        public  RewardView GetRewardView (string rewardType)
        {
            // First throws InvalidOperationException when no view has this key.
            return  rewardsViews.First(x => x.key.Equals (rewardType));
        }

        public TimeSpan GetDefaultTimeSpan()
        {
            // The constructor takes days, hours, minutes and seconds, so cooldown counts whole
            // hours: 24 gives one day.
            return new TimeSpan(0, cooldown, 0, 0);
        }


        #region serialization

        /// <summary>
        /// ISerializationCallbackReceiver requires this method; nothing has to be prepared before
        /// Unity saves the asset.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            DeserializeQuestClassMap();
        }

        /// <summary>
        /// Clears or creates the map and adds one entry per pair in the list. A quest type listed
        /// twice makes Dictionary.Add throw ArgumentException, and a type that is not listed is
        /// absent from the map.
        /// </summary>
        private void DeserializeQuestClassMap()
        {
            if(questClassMap != null)
                questClassMap.Clear();
            else
                questClassMap = new Dictionary<DailyQuestType, TypeReference>();

            for (int i = 0; i < questClassList.Length; i++)
            {
                var pair = questClassList[i];
                questClassMap.Add(pair.questType, pair.questClass);
            }
        }
        #endregion


        public TypeReference GetQuestClass (DailyQuestType type)
        {
            // The indexer throws KeyNotFoundException for a type with no entry in questClassList.
            return questClassMap[type];
        }

        [SerializeField]
        private CompleteReward completeReward;

        public CompleteReward GetCompleteRewardSettings ()
        {
            return completeReward;
        }

        [Serializable]
        public class CompleteReward
        {
            public string rewardBoxType;
            public int rewardNumber;
        }
    }
}
