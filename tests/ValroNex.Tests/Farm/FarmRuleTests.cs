/*
 * Checks the rules under the farm jobs: what is refused and kept, which events do not count, and
 * what a restarted farm reads back. Each test builds a fresh sheep world, borrows ToLevel and
 * ServerTime from FarmJobTests, and asserts on controllers and on the texts the dialogs show.
 */
using System;
using System.Linq;
using ValroNex.DailyQuests;
using ValroNex.Farm;
using ValroNex.Farm.Info;
using ValroNex.Farm.Shop;
using ValroNex.Inventories;
using ValroNex.UI;
using ValroNex.Wishes;
using Xunit;

namespace ValroNex.Tests.Farm
{
    // The rules the farm jobs rest on: refusals, what does not count, what a new Core reads back.
    [Collection("HeadlessPlayer")]
    public class FarmRuleTests : IDisposable
    {
        private readonly FarmWorld world = new FarmWorld(FarmWorld.WithSheep);

        public void Dispose()
        {
            world.Dispose();
        }

        [Fact]
        public void BlockerStaysWithTooFewAnimalsAndKeepsTheToolboxes()
        {
            var barn = world.Get<ResourceInventoryController>();
            barn.Add(Resource.Toolbox, 3);
            var animals = world.Farm<FarmControllerAnimalHandler>();
            // The sheep world holds a single animal, so removing it leaves none, and the window
            // shows the insufficient-level text filled with 0 and 1.
            animals.RemoveAnimal(animals.FarmAnimals[0].Info);
            Tap.On(world.View.GetBuildingByType(BuildingType.Blocker_0), "Graphics/Collider");
            var dialog = UnityEngine.Object.FindObjectOfType<ClearBlockerDialog>();
            Assert.Equal(string.Format(Strings.Get("clear_blocker_insufficient_level"), 0, 1), dialog.transform.Find("DescriptionText").GetComponent<UnityEngine.UI.Text>().text);
            // Makes sure the key resolves to a real text, or the check above could pass by
            // comparing the key with itself.
            Assert.NotEqual("clear_blocker_insufficient_level", Strings.Get("clear_blocker_insufficient_level"));
            Tap.On(dialog, "SubmitBtn");
            world.Run(() => false, 2f);

            // The refused submit keeps all three toolboxes, the area locked and the blocker
            // standing.
            Assert.Equal(3, barn[Resource.Toolbox]);
            Assert.False(world.Farm<FarmControllerAreaHandler>().IsAreaUnlocked("Area_2"));
            Assert.NotNull(world.View.GetBuildingByType(BuildingType.Blocker_0));
        }

        // With animals enough the window shows the toolboxes had and needed; with too few, the level that brings more.
        [Fact]
        public void BlockerWindowShowsTheToolboxGoalAndTheLevelThatBringsMore()
        {
            Tap.On(world.View.GetBuildingByType(BuildingType.Blocker_0), "Graphics/Collider");
            var dialog = UnityEngine.Object.FindObjectOfType<ClearBlockerDialog>();

            // No toolboxes in the barn against the one needed.
            Assert.Equal("Toolboxes: 0/1", dialog.transform.Find("RequirementPanel/GoalText").GetComponent<UnityEngine.UI.Text>().text);
            var level = dialog.transform.Find("LevelPanel");
            Assert.True(level.gameObject.activeSelf);
            Assert.Equal("Win level 2 to get more toolboxes!", level.Find("LevelTitle").GetComponent<UnityEngine.UI.Text>().text);
        }

        [Fact]
        public void DailyQuestCountsOnlyItsOwnChipsAndIsReadBackByANewCore()
        {
            FarmJobTests.ToLevel(world, 2);
            world.Reload();
            var quests = world.Get<DailyQuestController>();
            Assert.True(world.Run(() => quests.QuestsReady, 5f));
            var quest = quests.DailyQuests.OfType<ChipMatchedQuest>().First();
            // Any resource but the quest's own and Nothing. Of the three events only the quest's
            // own chip counts, so ItemsReady is 1.
            var other = Enum.GetValues(typeof(Resource)).Cast<Resource>().First(r => r != quest.ResourceType && r != Resource.Nothing);
            quests.NotifyEventHappened(DailyQuestEvent.ChipMatched, other.ToString());
            quests.NotifyEventHappened(DailyQuestEvent.BreakGrassTile);
            quests.NotifyEventHappened(DailyQuestEvent.ChipMatched, quest.ResourceType.ToString());
            world.Run(() => false, 2f);
            Assert.Equal(1, quest.ItemsReady);

            // After a restart the same resource and progress are read back for a new quest set of
            // three.
            world.Restart();
            quests = world.Get<DailyQuestController>();
            Assert.True(quests.QuestsReady);
            var read = quests.DailyQuests.OfType<ChipMatchedQuest>().First();
            Assert.Equal(quest.ResourceType, read.ResourceType);
            Assert.Equal(1, read.ItemsReady);
            Assert.Equal(3, quests.DailyQuests.Length);
        }

        [Fact]
        public void ShopPanelKeepsAnAnimalThePlayerCannotPayAndStaysOpen()
        {
            FarmJobTests.ToLevel(world, 2);
            world.Get<ValroNex.Triggers.TriggerSystem>().ChangeBlockStatus("tutorial_feed_animal", ValroNex.Triggers.BlockStatus.FINISHED);
            world.Reload();
            var barn = world.Get<ResourceInventoryController>();
            // Ten horseshoes less three leaves seven, below the horse's price of eight.
            barn.SpendHorseShoes(3);
            var shop = UnityEngine.Object.FindObjectOfType<ValroNex.Farm.UI.ShopPanel>();
            Assert.True(shop.Show());
            // The horse's index in the shop list; the tap assumes the list view shows the animals
            // in that order.
            var horse = world.Get<ValroNex.Farm.Shop.ShopItemsInfo>().ShopAnimals.ToList().FindIndex(a => a.Type == AnimalType.Horse_Red);
            var list = shop.transform.Find("AnimalsTab/ListView").GetComponent<ListView>();

            Tap.On(list.Views[horse].gameObject);
            world.Run(() => false, 1f);

            Assert.Equal(7, barn.HorseShoes);
            Assert.Null(world.View.GetAnimalByType(AnimalType.Horse_Red));
            Assert.True(shop.gameObject.activeSelf);
        }

        [Fact]
        public void HeartsComeAgainTheNextDayAndNotBelowTheirLevel()
        {
            var hearts = world.Get<ValroNex.Farm.HeartsGenerator>();
            var day = DateTime.UtcNow.Date.AddDays(1);
            FarmJobTests.ServerTime(world, day.AddHours(10));
            // Below level 3 the 10:00 slot gives nothing. Reaching level 3 in that slot gives one,
            // since the earlier ask used nothing up, and 10:00 on the next day gives one again.
            Assert.Equal(0, hearts.GetGeneratedHearts());

            FarmJobTests.ToLevel(world, 3);
            Assert.Equal(1, hearts.GetGeneratedHearts());
            FarmJobTests.ServerTime(world, day.AddDays(1).AddHours(10));
            Assert.Equal(1, hearts.GetGeneratedHearts());
        }
    }
}
