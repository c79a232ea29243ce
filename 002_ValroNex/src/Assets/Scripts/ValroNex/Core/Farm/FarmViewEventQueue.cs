/*
 * Collects FarmViewEvent items through AddEvent, next to the Init and Dispose lifecycle calls.
 */
using UnityEngine;

namespace ValroNex.Farm
{
  public interface FarmViewEventQueue
  {
    void Init();
    void AddEvent( FarmViewEvent evt );
    void Dispose();
  }
}
