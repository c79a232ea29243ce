/*
 * Entry point for timed events: checks for availability and active events, the current and next
 * timers, a dictionary of active events keyed by string, an update event, and calls to enter or
 * exit.
 */
using System.Collections.Generic;
using ValroNex.Common;
using Discord;
using System;

namespace ValroNex.Events
{
	public interface EventsController
	{
	  void ShowEventEnterWindow();

	  bool IsEventModeAvailable();
		TimerData GetCurrentEventTimer();
		TimerData GetNextEventTimer();

		event Action OnEventsUpdated;
		bool HasActiveEvents();
		void TryToExit();

		Dictionary<string, KAEventInfo> GetActiveEventsInfo();
	}
}
