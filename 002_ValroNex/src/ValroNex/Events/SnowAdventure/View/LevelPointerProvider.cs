/*
 * Shows a stage's level pointer either at once or animated over a float duration.
 */
using UnityEngine;

namespace ValroNex.Events.SnowAdventure.View
{
  public interface LevelPointerProvider
  {
    void ShowStage( int stage );
    void ShowStageWithAnim( int stage, float duration );
  }
}
