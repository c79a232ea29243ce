namespace ValroNex.DailyQuests
{
    public class MatchAnyBonusQuest : SagaDependentQuest
    {
        public MatchAnyBonusQuest(DailyQuestSettings.Item parameters) : base(parameters)
        {
        }

        public MatchAnyBonusQuest(DailyQuestSettings.Item parameters, int ready) : base(parameters, ready)
        {
        }

        /// <summary>
        /// Progress on this quest comes only from Match3BonusesCombo events, so any special piece
        /// matched counts, whatever its kind.
        /// </summary>
        protected override DailyQuestEvent EventType
        {
            get
            {
                return DailyQuestEvent.Match3BonusesCombo;
            }
        }
    }
}
