/*
 * Holds the daily bonus timing, unlock levels, reward sequences and calendars. Calendar and day
 * lookups clamp out-of-range indexes to the ends of their lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValroNex.Farm.DailyBonus;
using UnityEngine;

namespace ValroNex.Farm.Settings
{
    /// <summary>The daily bonus: the rewards the dog digs up day by day, and the seven-day calendars.</summary>
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "Farm/DailyBonusSettings", AssetBundle = "farm/base_db")]
    public class DailyBonusSettings : ScriptableObject
    {
        [Serializable]
        public class SequenceElement
        {
            public RewardType type;
            public int count;
        }

        [Serializable]
        public class CalendarElement
        {
            public int unlockLevel;
            /// <summary>One reward for each day of the calendar.</summary>
            public List<SequenceElement> days = new List<SequenceElement>();
        }

        public int cooldownHours = 24;
        public int dailyBonusUnlockLvl;
        public int calendarUnlockLvl;
        public int boosterAdvanceCooldownDays = 3;
        public SequenceElement FirstMonthBoosterReward = new SequenceElement();
        public List<SequenceElement> firstMonthSequence = new List<SequenceElement>();
        public List<SequenceElement> sequence = new List<SequenceElement>();
        public List<CalendarElement> calendars = new List<CalendarElement>();

        /// <summary>Indexes of the calendars open at the level.</summary>
        public List<int> GetAvailableSet(int level)
        {
            // Returns positions in calendars, not unlock levels, and needs no sorting by level.
            // Example: unlock levels [1, 5, 3] at level 4 give [0, 2].
            return Enumerable.Range(0, calendars.Count).Where(i => calendars[i].unlockLevel <= level).ToList();
        }

        public CalendarElement GetCalendarSet(int calendarId)
        {
            // An id past either end gives the first or last calendar; for example, id 7 with 3
            // calendars gives calendar 2. With no calendars the index is out of range and the list
            // throws.
            return calendars[Mathf.Clamp(calendarId, 0, calendars.Count - 1)];
        }

        public SequenceElement GetCalendarReward(int calendarId, int dayIndex)
        {
            var days = GetCalendarSet(calendarId).days;
            // Days are clamped the same way, so a day past the end repeats the last reward; for
            // example, day 9 of a 7-day calendar gives day 6's reward.
            return days[Mathf.Clamp(dayIndex, 0, days.Count - 1)];
        }
    }
}
