/*
 * A cheater module that offers two cheats, resetting the farm's animal quests and its building
 * quests. It is active only while the scene named "Farm" is the active scene.
 */
using Discord;
using UnityDI;
using UnityEngine.SceneManagement;
using ValroNex.Cheater;

namespace ValroNex.FarmQuests
{
  public class FarmQuestsCheaterModule : CheaterModule
  {
    [Dependency]
    private FarmQuestControllerForCheater farmQuests;

    public override string Name => "Farm Quests";

    public override bool IsActive => SceneManager.GetActiveScene().name.Equals("Farm");

    public override void Activate()
    {
      // Injects farmQuests before the cheats are built, because making a delegate from a method of
      // a null field would throw.
      Core.BuildUp(this);

      this.Cheats = new[]
      {
        new Cheat
        {
          Name = "Reset Animal Quests",
          OnClicked = farmQuests.ResetAnimalQuests_Cheater
        },
        new Cheat
        {
          Name = "Reset Building Quests",
          OnClicked = farmQuests.ResetBuildingQuests_Cheater
        }
      };
    }
  }
}
