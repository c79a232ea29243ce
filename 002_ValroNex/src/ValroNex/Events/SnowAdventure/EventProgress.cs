/*
 * Tracks progress through the levels of a staged event: the current and last beaten level, lookups
 * from level to stage, a checkpoint to roll back to, and the type of the last completed level.
 */
using System;

using ValroNex.Farm;

namespace ValroNex.Events.SnowAdventure
{
  /// <summary>
  /// The flags start at 1, so no member is 0; for example, Stage | Event = 2 | 4 = 6.
  /// </summary>
  [Flags]
  public enum EventLevelCompleteType
  {
    Ordinary = 1,
    Stage = 1 << 1,
    Event = 1 << 2
  }

  public interface EventProgress : FarmViewEventGenerator
  {
    void StartLevel( bool showDialog = true );

    int Level { get; }

    bool Visited { get; set; }

    bool IsEventFinished();

    void RollbackToCheckpoint();

    EventLevelCompleteType GetLastLevelType();

    void ResetProgress();

    int GetNearestCheckPoint();

    int GetCurrentStageIndex();

    int GetLastStageIndex();

    void CheckProgress();

    void SetProgress( int level );

    int GetStageIndex( int level );

    int LastBeatenLevel { get; }

    bool HasBeatNewLevel();
  }
}
