/*
 * A cheater module with one cheat for each resource except Nothing; each cheat adds 10 of that
 * resource to the Snow Adventure event's resources.
 */
using System;
using System.Linq;
using Discord;
using UnityDI;
using ValroNex.Events;
using ValroNex.Wishes;

namespace ValroNex.Cheater
{
  public class SnowAdventureMoneyModule : CheaterModule
  {
    private const int Amount = 10;

    [Dependency("SnowAdventureEvent")]
    private EventResourceController eventResources;

    public override string Name => "Snow Adv. Resources";

    public override int Priority => 100;

    public override void Activate()
    {
      // Gives cheats named, for example, "Add 10 Apple".
      var resources = Enum.GetValues(typeof(Resource)).Cast<Resource>().Where(r => r != Resource.Nothing).ToArray();
      this.Cheats = resources.Select(r => new Cheat
      {
        Name = "Add " + Amount + " " + r,
        OnClicked = () =>
        {
          // Injection waits until the first click instead of happening in Activate, and it runs
          // only while the field is still null.
          if (eventResources == null)
          {
            Core.BuildUp(this);
          }
          eventResources.AddResource(r, Amount);
        }
      }).ToArray();
    }
  }
}
