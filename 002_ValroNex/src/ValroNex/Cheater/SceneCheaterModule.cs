/*
 * Builds the "Scene Load" tab, with buttons that load the farm, start the current match-3 proceed
 * level or show the event entry window. Dependencies are injected at the top of the constructor.
 * The farm and events cheats are method groups bound to those injected instances when Cheats is
 * built, so they must already be set then.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Discord;
using UnityDI;
using ValroNex.Farm;
using ValroNex.Saga;
using ValroNex.Events;

namespace ValroNex.Cheater {
  public class SceneCheaterModule: CheaterModule {

    /// <summary>
    /// Resolved under the name "MyFarm".
    /// </summary>
    [Dependency("MyFarm")]
    private MyFarmLoader farmLoader;

    [Dependency]
    private SagaModificator saga;

    [Dependency]
    private EventsController eventsController;

    private readonly Cheat[] cheats;

    public SceneCheaterModule()
    {
      // Must run first: the method group conversions below throw if farmLoader or eventsController
      // is null.
      Core.BuildUp(this);

      this.Cheats = new[] {
        new Cheat {
          Name = "Farm",
          OnClicked = this.farmLoader.LoadMyFarm
        },
        new Cheat {
          Name = "Match3",
          OnClicked = () => this.saga.StartProceedLevel()
        },
        new Cheat {
          Name = "Events",
          OnClicked = this.eventsController.ShowEventEnterWindow
        }
      };
    }

    public override string Name => "Scene Load";

    /// <summary>
    /// Priority 10 for this tab; the other modules use the default or 100.
    /// </summary>
    public override int Priority => 10;

  }
}
