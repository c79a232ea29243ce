/*
 * Moves an agent between waypoint positions: placing it, turning it to face a point, and moving it
 * with an optional delay. It can also roll the agent back to a point or along a path array, check
 * a location, and report a radius.
 */
using UnityEngine;

using ValroNex.Farm;

namespace ValroNex.Events.SnowAdventure.View
{
  public interface WaypointAgent
  {
    void PlaceTo( Vector3 targetPoint );
    void LookAt( Vector3 targetPoint );

    void MoveTo( Vector3 targetPoint, float delay = 0 );

    void RollbackTo( Vector3 targetPoint );
    void RollbackWithPath( Vector3[] path );

    bool CheckLocation( Vector3 newLocation );

    float GetRadius();

    Vector3 Position { get; }
  }
}
