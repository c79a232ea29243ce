/*
 * Loads the player's own farm and exposes an onFarmLoaded event for listeners.
 */
using System;

namespace ValroNex.Farm
{
  public interface MyFarmLoader
  {
    event Action onFarmLoaded;
    void LoadMyFarm();
  }
}
