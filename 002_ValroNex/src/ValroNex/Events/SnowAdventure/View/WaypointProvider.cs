/*
 * Returns the waypoint for a level index.
 */
namespace ValroNex.Events.SnowAdventure.View
{
  public interface WaypointProvider
  {
    Waypoint GetWaypointByLevel( int index );
  }
}
