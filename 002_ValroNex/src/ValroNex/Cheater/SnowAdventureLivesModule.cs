/*
 * Builds the "Snow Adv. Lives" tab, which adds one life, spends one or refills all lives for the
 * IMatch3Lives resolved under the name "SnowAdventureEvent". The cheats are created only in
 * Activate. Each click runs BuildUp before touching eventLives, so the dependency is filled even
 * if nothing injected it earlier.
 */
using ValroNex.Match3;
using Discord;
using UnityDI;

namespace ValroNex.Cheater
{
  public class SnowAdventureLivesModule : CheaterModule
  {
    [Dependency("SnowAdventureEvent")]
    private IMatch3Lives eventLives;

    /// <summary>
    /// Leaves Cheats unset until Activate runs.
    /// </summary>
    public SnowAdventureLivesModule()
    {
    }

    public override string Name => "Snow Adv. Lives";

    /// <summary>
    /// Priority 100 for this tab; "Scene Load" uses 10.
    /// </summary>
    public override int Priority => 100;

    private void BuildUp()
    {
      Core.BuildUp(this);
    }

    public override void Activate()
    {
      this.Cheats = new[]
      {
        new Cheat
        {
          // Every handler calls BuildUp first, so eventLives is resolved at click time rather than
          // at construction.
          Name = "Add Live",
          OnClicked = () => { BuildUp(); eventLives.RestoreLife(); }
        },
        new Cheat
        {
          Name = "Spend Live",
          OnClicked = () => { BuildUp(); eventLives.TryLoseLife(); }
        }
        ,new Cheat
        {
          Name = "Refill Lives",
          OnClicked = () => { BuildUp(); eventLives.RestoreAllLives(); }
        }
      };
    }
  }
}
