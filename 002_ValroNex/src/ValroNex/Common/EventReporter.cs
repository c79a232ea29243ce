/*
 * Contract for recording named game events with optional data and sending them.
 */
namespace ValroNex.Common
{
    public interface EventReporter
    {
        void LogEvent(string gameEvent, object eventData = null);
        void SendEvents();
    }
}
