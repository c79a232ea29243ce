/*
 * A single event-logging call taking category, type, name and action; value defaults to zero and
 * parameters to null.
 */
namespace ValroNex.Common
{
    public interface Kontagent
    {
        void LogEvent(string category, string type, string name, string action, long value = 0, object parameters = null);
    }
}
