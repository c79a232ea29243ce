using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ValroNex.Farm.Settings
{
    /// <summary>Times of day at which the farm gives free hearts (match-3 lives).</summary>
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "Farm/HeartsSpawnTimetable", AssetBundle = "farm/base_db")]
    public class HeartsSpawnTimetable : ScriptableObject
    {
        [Serializable]
        public class SpawnTime
        {
            public int hour;
            public int minute;
        }

        public int unlockLevel;
        public int heartsCount = 1;
        public List<SpawnTime> times = new List<SpawnTime>();

        /// <summary>The spawn times as times of day (on a fixed date).</summary>
        public List<DateTime> Get()
        {
            return times.Select(t => DateTime.MinValue.Date.AddHours(t.hour).AddMinutes(t.minute)).ToList();
        }

        /// <summary>Seconds from now to the next spawn time.</summary>
        public int GetLocalNotificationInterval()
        {
            var now = DateTime.Now.TimeOfDay;
            var next = times.Select(t => new TimeSpan(t.hour, t.minute, 0))
                .Select(t => t > now ? t - now : t + TimeSpan.FromDays(1) - now)
                .DefaultIfEmpty(TimeSpan.FromDays(1))
                .Min();
            return (int)next.TotalSeconds;
        }
    }
}
