/*
 * Logs a placement identified by a string key.
 */
namespace ValroNex.Common
{
  public interface PlacementIntegrator
  {
    void LogPlacement(string key);
  }
}
