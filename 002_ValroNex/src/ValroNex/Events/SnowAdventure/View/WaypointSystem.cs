/*
 * Drives the event's waypoint agents by level: spawning puppies, moving agents forward, and
 * rolling them back to a level or across a range from one level to another. It also makes puppies
 * happy and reacts when a rollback fails.
 */
using UnityEngine;
using ValroNex.Farm;

namespace ValroNex.Events.SnowAdventure.View
{
  public interface WaypointSystem : FarmViewEventGenerator
  {
    void Activate();

    void SpawnPuppies( int level );

    void MoveAgentsTo( int level );

    void RollAgentsBackTo( int level );

    void RollAgentsBack( int from, int to );

    void MakePuppiesHappy();
    void OnRollbackFail();
  }
}
