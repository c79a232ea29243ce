/*
 * Counts booster-use events toward a daily quest. A UseAnyBooster quest counts every such event,
 * and any other type counts only uses of its own BoosterType.
 */
using ValroNex.Match3.Boosters.Info;

namespace ValroNex.DailyQuests
{
    /// <summary>Use a booster (the settings' one, or any) in match-3 levels.</summary>
    public class UseBoosterQuest : SagaDependentQuest
    {
        /// <summary>
        /// A new quest starts at 0 progress with the booster named in its settings item. The second
        /// constructor takes the progress and booster directly.
        /// </summary>
        public UseBoosterQuest(DailyQuestSettings.Item parameters) : this(parameters, 0, parameters.boosterTypeParameter)
        {
        }

        public UseBoosterQuest(DailyQuestSettings.Item parameters, int ready, BoosterType boosterType) : base(parameters, ready)
        {
            BoosterType = boosterType;
        }

        public BoosterType BoosterType { get; private set; }

        protected override DailyQuestEvent EventType
        {
            get { return DailyQuestEvent.BoosterUsed; }
        }

        protected override bool Counts(object parameter)
        {
            // For example, a quest set to booster X ignores a use of booster Y, and ignores a
            // parameter that is not a BoosterType at all, unless its Type is UseAnyBooster.
            return Type == DailyQuestType.UseAnyBooster || (parameter is BoosterType && (BoosterType)parameter == BoosterType);
        }
    }
}
