/*
 * Reports launch, pause and resume to the event reporter and the placement logger. On returning to
 * the Farm scene, it sorts the gap since the last pause into a same-day, next-day or
 * three-plus-day trigger event. The pause handler stores the client time as a string trigger
 * parameter, which the focus handler later parses.
 */
using System;
using Discord;
using ValroNex.Common;
using ValroNex.SceneLoading;
using ValroNex.Triggers;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace ValroNex
{
    [InjectableObject(InjectableScope.CrossSceneSingleton)]
    public class SessionTimeController : IDependent
    {
        [Dependency]protected EventReporter eventReporter;
        [Dependency]protected TriggerSystem triggerSystem;
        [Dependency]protected Core core;
        [Dependency]protected Discord.Time time;
        [Dependency]protected SceneLoader sceneLoader;
        [Dependency]protected PlacementIntegrator placement;

        public void OnInjected()
        {
            core.onStart += Init;
        }

        private void Init() {
            placement.LogPlacement(KontagentIntegrator.Placement_GameLaunched);
            eventReporter.LogEvent(GameEvent.LaunchedEvent, null);
            
            // Pause and focus handlers are attached only after core starts, so earlier pause or
            // focus changes go unhandled.
            core.onApplicationFocus += CheckTimeSinceLastSession;
            core.onApplicationPause += SaveLastSessionTime;
        }

        private void SaveLastSessionTime() {
            eventReporter.LogEvent(GameEvent.PausedEvent, null);
            eventReporter.SendEvents();
            
            float realTimeSinceStartupSec = UnityEngine.Time.realtimeSinceStartup;

            // Pauses within the first 5 s after startup keep the previously stored time.
            if (realTimeSinceStartupSec > 5f)
            {
                DateTime now = time.ClientNow;

                triggerSystem.SetStringParameter(TriggerStringParameters.last_session_time, now.ToString());
            }
        }

        private void CheckTimeSinceLastSession() {
            placement.LogPlacement(KontagentIntegrator.Placement_GameResumed);
            eventReporter.LogEvent(GameEvent.ResumedEvent, null);
         
            Scene scene = SceneManager.GetActiveScene();

            if (!scene.name.Equals("Farm"))
            {
                return;
            }

            string targetTimeString = triggerSystem.GetStringValue(TriggerStringParameters.last_session_time);
            DateTime startSessionTime;
            // A missing or unparseable value skips the check; ToString and TryParse both use the
            // current culture.
            if (!DateTime.TryParse(targetTimeString, out startSessionTime))
            {
                return;
            }

            DateTime finishSessionTime = time.ClientNow;
            double minutes = (finishSessionTime - startSessionTime).TotalMinutes;

            // Whole days since DateTime.MinValue, so comparing them compares calendar dates
            // regardless of clock time.
            int startDays = (int)(startSessionTime.Date.Ticks / TimeSpan.TicksPerDay);
            int finishDays = (int)(finishSessionTime.Date.Ticks / TimeSpan.TicksPerDay);
            
            // Example: paused at 23:58 and resumed at 00:01 the next day gives finishDays =
            // startDays + 1, a next-day event; paused at 10:00 and resumed at 10:02 the same day
            // fires nothing, and neither does a gap of exactly two days.
            if (finishDays == startDays && minutes > 3)
            {
                triggerSystem.NotifyEventHappened(TriggerEvents.player_returned_same_day, 1);
            }
            else if (finishDays == startDays + 1)
            {
                triggerSystem.NotifyEventHappened(TriggerEvents.player_returned_next_day, 1);
            }
            else if (finishDays >= startDays + 3)
            {
                triggerSystem.NotifyEventHappened(TriggerEvents.player_returned_three_day, 1);
            }
        }
    }
}
