/*
 * A cheater module for the Snow Adventure event's progress: move one level on, roll back to the
 * checkpoint, or reset progress.
 */
using Discord;
using UnityDI;
using ValroNex.Events.SnowAdventure;

namespace ValroNex.Cheater
{
  public class SnowAdventureProgressModule : CheaterModule
  {
    [Dependency("SnowAdventureEvent")]
    private EventProgress eventProgress;

    public override string Name => "Snow Adv. Progress";

    public override int Priority => 100;

    public override void Activate()
    {
      // Injects first, because two cheats bind to methods of eventProgress and making those
      // delegates on a null field would throw.
      Core.BuildUp(this);

      this.Cheats = new[]
      {
        new Cheat
        {
          // Reads Level at click time, so each click moves one more level forward.
          Name = "Next Level",
          OnClicked = () => eventProgress.SetProgress(eventProgress.Level + 1)
        },
        new Cheat
        {
          Name = "Rollback To Checkpoint",
          OnClicked = eventProgress.RollbackToCheckpoint
        },
        new Cheat
        {
          Name = "Reset Progress",
          OnClicked = eventProgress.ResetProgress
        }
      };
    }
  }
}
