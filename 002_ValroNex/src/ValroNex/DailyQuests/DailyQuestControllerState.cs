/*
 * Plain save state for daily quests, filled and written by the converter; isFirstGeneration starts
 * as true.
 */
using Discord;

namespace ValroNex.DailyQuests
{
    public class DailyQuestControllerState
    {
        public TimerData timerData;

        public bool isFirstGeneration = true;
        public bool isEnoughQuests;

        public DailyQuest[] dailyQuests;

        public DailyQuestsCompleteReward completeReward;
    }
}
