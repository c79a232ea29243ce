/*
 * A waypoint that gives its location, its Transform, and random points around it.
 */
using UnityEngine;

namespace ValroNex.Events.SnowAdventure.View
{
  public interface Waypoint
  {
    Vector3 GetRandomPointAround();
    Vector3 GetLocation();
    Transform Transform { get; }
  }
}
