/*
 * Collects game events in memory, each with a timestamp in Unix seconds taken from server time,
 * and sends the whole list with the "send" RPC to the "eventreporter" component. Sending copies
 * the list and leaves it as it is; the list is emptied only when Core raises onApplicationFocus,
 * which OnInjected subscribes to.
 */
using System;
using Discord;
using FullSerializer;
using UnityDI;
using Log = Discord.Log;

namespace ValroNex.Common {
    
    /// <summary>
    /// The RPC argument: the events sent in one call.
    /// </summary>
    internal class SendEventsArguments {

        public System.Collections.Generic.List<GameEventInfo> events;

    }
    
    public class GameEvent {

        public static string IAPEvent = "IAP";
        public static string LaunchedEvent = "launched";
        public static string ResumedEvent = "resumed";
        public static string PausedEvent = "paused";
        public static string StartLevelEvent = "start_level";
        public static string CompleteLevelEvent = "complete_level";
        public static string ApplyBoosterEvent = "apply_booster";
    }

    public class ApplyBoosterEventInfo
    {
        public string booster;
    }

    public class StartLevelEventInfo {
        public int level;
    }

    public class CompleteLevelEventInfo : StartLevelEventInfo {
        public bool result;
    }

    public class IAPEventInfo {

        public string productId;
    }

    /// <summary>
    /// One logged event. eventData can be any object, such as the *EventInfo classes, and is marked
    /// fsOptional for the serializer.
    /// </summary>
    public class GameEventInfo
    {
        public string gameEvent;
        public long created { get; set; }

        [fsOptional]
        public object eventData;
    }
    
    [InjectableObject(InjectableScope.CrossSceneSingleton, new[] { typeof(EventReporter) }, null)]
    public class EventReporterImplementation : EventReporter, IDependent {

        private static string componentId = "eventreporter";
        private static string sendMethod = "send";
        
        [Dependency]protected IRpcClient rpc;
        [Dependency]protected RpcSystem system;
        [Dependency]protected Time time;
        [Dependency]protected Core core;

        private System.Collections.Generic.List<GameEventInfo> gameEvents =
            new System.Collections.Generic.List<GameEventInfo>();
       
        public void LogEvent(string gameEvent, object eventData) {

            gameEvents.Add(new GameEventInfo() {
                gameEvent = gameEvent,
                created = (int)time.ServerNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds,
                eventData = eventData
            });
        }

        public void SendEvents() {
            var sendEventsArguments = new SendEventsArguments();
            // Sends a copy, so events logged after this call don't change the argument being sent.
            sendEventsArguments.events = new System.Collections.Generic.List<GameEventInfo>(gameEvents);

            rpc.Send(new Invocation(componentId, sendMethod, sendEventsArguments));
        }

        // Subscribes once the dependencies, including core, have been injected.
        public void OnInjected() {
            core.onApplicationFocus += ClearEvents;
        }

        private void ClearEvents() {
            gameEvents.Clear();
        }
    }
}
