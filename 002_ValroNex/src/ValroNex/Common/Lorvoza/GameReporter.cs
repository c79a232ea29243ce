/*
 * Logs named events with two long values and four detail strings, and logs custom placements.
 */
namespace ValroNex.Common.Lorvoza
{
  public interface GameReporter
  {
    void LogEvent(string name, long _value, long level, string details1, string details2,
    string details3, string additionalDetails);
    void LogCustomPlacement(string placement);
  }
}
