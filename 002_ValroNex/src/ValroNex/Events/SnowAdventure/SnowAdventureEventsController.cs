/*
 * Offers one time-boxed event, the snow adventure, through the EventsController interface. Whether
 * it is active is decided on each call by comparing server time with the start and end dates
 * parsed from settings; start counts as active and end does not. Entering loads the event through
 * the injected event loader, and leaving loads the player's own farm.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Discord;
using ValroNex.Common;
using ValroNex.Farm;
using UnityDI;

namespace ValroNex.Events.SnowAdventure
{
    /// <summary>The events on offer: the snow adventure while its dates run.</summary>
    [InjectableObject(InjectableScope.Global, typeof(EventsController))]
    public class SnowAdventureEventsController : EventsController
    {
        [Dependency] protected SnowAdventureSettings settings;
        [Dependency] protected Time time;
        [Dependency("SnowAdventureEvent")] protected EventLoader eventLoader;
        [Dependency("MyFarm")] protected MyFarmLoader farmLoader;

        public event Action OnEventsUpdated = delegate { };

        private DateTime Start
        {
            // The date is parsed on every access, using invariant culture and adjusted to UTC, so
            // the device locale has no effect. A malformed settings string makes DateTime.Parse
            // throw a FormatException.
            get { return DateTime.Parse(settings.start, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal); }
        }

        private DateTime End
        {
            get { return DateTime.Parse(settings.end, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal); }
        }

        public bool HasActiveEvents()
        {
            var now = time.ServerNow;
            // For example, with start 10:00 and end 18:00, the event is active at exactly 10:00
            // but no longer active at exactly 18:00.
            return now >= Start && now < End;
        }

        public bool IsEventModeAvailable()
        {
            return HasActiveEvents();
        }

        public TimerData GetCurrentEventTimer()
        {
            // Returns null when the event is not running, so callers get no current timer.
            return HasActiveEvents() ? new TimerData { endTime = End } : null;
        }

        public TimerData GetNextEventTimer()
        {
            // A countdown to the start exists only before the event begins. Once it has started or
            // ended, this returns null.
            return time.ServerNow < Start ? new TimerData { endTime = Start } : null;
        }

        /// <summary>Takes the player into the running event.</summary>
        public void ShowEventEnterWindow()
        {
            // Outside the event dates the button does nothing, and no scene is loaded.
            if (HasActiveEvents())
            {
                eventLoader.Load();
            }
        }

        public void TryToExit()
        {
            farmLoader.LoadMyFarm();
        }

        public Dictionary<string, KAEventInfo> GetActiveEventsInfo()
        {
            var info = new Dictionary<string, KAEventInfo>();
            if (HasActiveEvents())
            {
                // The entry is keyed by the enum member's name. When the event is inactive,
                // callers get an empty dictionary rather than null.
                info.Add(EventName.SnowAdventure.ToString(), new KAEventInfo { start = settings.start, end = settings.end });
            }
            return info;
        }
    }
}
