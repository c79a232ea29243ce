using System;
using ValroNex.Match3.Settings;

namespace ValroNex.DailyQuests
{
    /// <summary>
    /// A daily quest: count the events of its kind up to the settings' target (intParameter2), then collect
    /// its reward box.
    /// </summary>
    public abstract class DailyQuest
    {
        private readonly DailyQuestSettings.Item parameters;

        protected DailyQuest(DailyQuestSettings.Item parameters, int ready)
        {
            this.parameters = parameters;
            ItemsReady = ready;
        }

        protected abstract DailyQuestEvent EventType { get; }

        public DailyQuestSettings.Item Parameters { get { return parameters; } }
        public string Key { get { return parameters.key; } }
        public DailyQuestType Type { get { return parameters.type; } }
        public int ItemsReady { get; protected set; }
        public int ItemsTotal { get { return parameters.intParameter2; } }
        public bool IsReady { get { return ItemsReady >= ItemsTotal; } }
        public bool RewardCollected { get; set; }
        public bool CanBeChosen { get; protected set; }

        public void OnEventHappened(DailyQuestEvent evt, object parameter)
        {
            if (evt == EventType && !IsReady && Counts(parameter))
            {
                ItemsReady++;
            }
        }

        /// <summary>Whether an event of the quest's kind with this parameter counts.</summary>
        protected virtual bool Counts(object parameter)
        {
            return true;
        }

        /// <summary>Pays the quest's reward box once it is done.</summary>
        public bool CollectReward()
        {
            if (!IsReady || RewardCollected)
            {
                return false;
            }
            RewardCollected = true;
            new RewardBoxFactory().GetRewardBox(parameters.rewardBoxType, parameters.rewardNumber).Execute("dailyquest");
            return true;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}/{2}", Key, ItemsReady, ItemsTotal);
        }
    }

    /// <summary>A quest done in match-3 levels: always on offer.</summary>
    public abstract class SagaDependentQuest : DailyQuest
    {
        protected SagaDependentQuest(DailyQuestSettings.Item parameters) : this(parameters, 0)
        {
        }

        protected SagaDependentQuest(DailyQuestSettings.Item parameters, int ready) : base(parameters, ready)
        {
            CanBeChosen = true;
        }
    }
}
