/*
 * Plays the farm's panels through a FarmWorld made with a sheep: taps buttons by path, pumps the
 * world with Run and asserts on animal info, the inventory, diamonds and the camera. Each test
 * gets its own world, disposed afterwards. Restart and Reload rebuild the view so the tests can
 * check what was saved. Run with a condition that is never true serves as a fixed wait, as in
 * ZoomOn, which taps an animal and waits 1.5 seconds, and Feed, which taps the swipe icon once per
 * interaction the wish needs.
 */
using System;
using System.Linq;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.UI;
using ValroNex.Farm;
using ValroNex.Farm.Aggregator;
using ValroNex.Farm.Camera;
using ValroNex.Farm.Info;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Farm.Shop;
using ValroNex.Farm.UI;
using ValroNex.Farm.UI.Barn;
using ValroNex.Interactions;
using ValroNex.Inventories;
using ValroNex.Triggers;
using ValroNex.User;
using ValroNex.Wishes;
using Xunit;

namespace ValroNex.Tests.Farm
{
    // The farm's panels as the player uses them: zoom and care, renaming, accessories, the shop, the barn, the camera.
    [Collection("HeadlessPlayer")]
    public class FarmCareTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so every test starts from its own fresh sheep
        /// farm.
        /// </summary>
        private readonly FarmWorld world = new FarmWorld(FarmWorld.WithSheep);

        public void Dispose()
        {
            world.Dispose();
        }

        /// <summary>
        /// Looked up on each access, so after Restart or Reload it reaches the world's current
        /// inventory.
        /// </summary>
        private ResourceInventoryController Barn { get { return world.Get<ResourceInventoryController>(); } }

        /// <summary>
        /// Finds the first live object of type T, or null when there is none, which the
        /// quest-window check relies on.
        /// </summary>
        private static T Panel<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        private static void Click(Component root, string path)
        {
            Tap.On(root, path);
        }

        private AnimalPanel ZoomOn(AnimalView animal)
        {
            Tap.On(animal.gameObject);
            world.Run(() => false, 1.5f);
            Assert.True(animal.IsZoomed);
            return Panel<AnimalPanel>();
        }

        /// <summary>
        /// Waits 0.6 seconds after each tap; a wish with InteractionNumber 3 takes three taps and
        /// about 1.8 seconds.
        /// </summary>
        private void Feed(AnimalPanel panel, WishInteractor wish)
        {
            var icon = panel.GetComponentInChildren<SwipeInteractionIcon>();
            Assert.NotNull(icon);
            for (var i = 0; i < wish.InteractionNumber; i++)
            {
                Tap.On(icon.gameObject);
                world.Run(() => false, 0.6f);
            }
        }

        // Fed by taps the sheep grows a level per wish; grown up, the accessory choice shows (the first one is free).
        // No error and no missing sound key is logged on the way (the match tests' rule).
        [Fact]
        public void FeedingThroughTheInteractionPanelEvolvesTheZoomedAnimal()
        {
            // Collects logged errors from here on; it is disposed before its list is checked.
            var errors = new ValroNex.Tests.Match3View.Errors();
            var animal = world.View.Animals[0];
            var wish = animal.Controller.Wish;
            // Adds exactly what the wish needs, so after feeding the barn must hold 0 of that
            // resource.
            Barn.Add(wish.Resource, wish.NeededForWish);
            var panel = ZoomOn(animal);
            var camera = Panel<CameraController>();
            Assert.True(world.Run(() => camera.Locked, 2f));
            // Only the horizontal offset counts: the x and z gap between the look point and the
            // animal must be under one unit.
            var look = camera.PointCameraLooksAt - animal.transform.position;
            Assert.True(new Vector2(look.x, look.z).magnitude < 1f, look.ToString()); // the camera looks at the animal

            Feed(panel, (WishInteractor)wish);

            Assert.True(world.Run(() => animal.Info.Level == 1, 10f));
            Assert.Equal(0, Barn[wish.Resource]);
            var overlay = UnityEngine.Object.FindObjectOfType<ValroNex.UI.EventInterceptionOverlay>();
            Assert.True(world.Run(() =>
            {
                // Tapped again on every step until the zoom ends, since the button may not take
                // the tap at once.
                Tap.Through(overlay, panel.transform.Find("UnlockButton")); // the evolution's overlay leaves the unlock button
                return !animal.IsZoomed;
            }, 10f));
            Assert.False(overlay.IsShowing);
            Assert.True(world.Run(() => !camera.Locked && !camera.IsLocking, 3f), camera.Locked + " " + camera.IsLocking);

            // Read again because the level-1 animal has a new wish; the Add console command stocks
            // it this time instead of Barn.Add.
            wish = animal.Controller.Wish;
            Assert.True(CommandHandlers.Execute("Add " + wish.Resource + " " + wish.NeededForWish));
            Feed(ZoomOn(animal), (WishInteractor)wish);
            Assert.True(world.Run(() => animal.Info.Level == 2, 10f));
            // The accessory choice counts as shown only once its alpha reaches 1.
            Assert.True(world.Run(() => panel.transform.Find("ChooseAccessoryPanel").GetComponent<CanvasGroup>().alpha == 1f, 10f));
            errors.Dispose();
            Assert.True(errors.List.Count == 0, errors.ToString());
        }

        [Fact]
        public void RenamingThroughTheNamePanelIsSavedAndABlankNameRefused()
        {
            var animal = world.View.Animals[0];
            var panel = ZoomOn(animal);
            Click(panel, "ChangeNameButton");
            var field = panel.transform.Find("ChangeNamePanel/RenameText").GetComponent<InputField>();

            // Two spaces count as blank, so the name must stay non-blank after trimming.
            field.text = "  ";
            Click(panel, "ChangeNamePanel/ConfirmButton");
            Assert.NotEqual("", animal.Info.Name.Trim());

            field.text = "Dolly";
            Click(panel, "ChangeNamePanel/ConfirmButton");
            Assert.Equal("Dolly", animal.Info.Name);
            Assert.Equal("Dolly", panel.transform.Find("NameText").GetComponent<Text>().text);

            // Read from the restarted world's view, so the name must come from saved data.
            world.Restart();
            Assert.Equal("Dolly", world.View.Animals[0].Info.Name);
        }

        // A name of two words keeps its space; only the blank check ignores spaces.
        [Fact]
        public void RenamingKeepsTheSpaceBetweenTwoWords()
        {
            var animal = world.View.Animals[0];
            var panel = ZoomOn(animal);
            Click(panel, "ChangeNameButton");
            panel.transform.Find("ChangeNamePanel/RenameText").GetComponent<InputField>().text = "Mr Moo";
            Click(panel, "ChangeNamePanel/ConfirmButton");
            Assert.Equal("Mr Moo", animal.Info.Name);
        }

        [Fact]
        public void SecondAccessoryCostsDiamondsIsRefusedWhenShortAndIsSaved()
        {
            // Two completed wishes make the sheep fully grown; Reload rebuilds the view at that
            // stage.
            world.View.Animals[0].Controller.CompleteWish();
            world.View.Animals[0].Controller.CompleteWish(); // accessories are for grown-up animals
            world.Reload();
            var animal = world.View.Animals[0];
            Assert.True(animal.Controller.IsFullyUpgraded);
            var panel = ZoomOn(animal);
            var choice = panel.transform.Find("ChooseAccessoryPanel");
            // The accessories for keys A, B and C; AccessoryButton1 picks ids[1] and
            // AccessoryButton2 picks ids[2].
            var ids = world.Get<AccessoryGenerator>().GetAccessoriesByType(animal.Info.Type.ToArcheType(), new[] { AccessoryKeys.A, AccessoryKeys.B, AccessoryKeys.C });
            var user = world.Get<UserController>();

            Click(panel, "ShowAccessoryButton");
            Click(choice, "AccessoryButton1/Button");
            Click(choice, "ConfirmButton");
            Assert.Equal(ids[1], animal.Info.Accessory);

            // Spends all but 5 diamonds, so the second accessory must be refused and leave both
            // the accessory and the 5 diamonds as they were.
            user.SpendDiamonds(user.Diamonds - 5, "test");
            Click(panel, "ShowAccessoryButton");
            Click(choice, "AccessoryButton2/Button");
            Click(choice, "ConfirmButton");
            world.Run(() => false, 1f);
            Assert.Equal(ids[1], animal.Info.Accessory);
            Assert.Equal(5, user.Diamonds);

            // With 15 diamonds the same choice, still selected, is taken and leaves 5, so it costs
            // 10.
            user.AddDiamonds(10, "test");
            Click(choice, "ConfirmButton");
            Assert.Equal(ids[2], animal.Info.Accessory);
            Assert.Equal(5, user.Diamonds);

            world.Restart();
            Assert.Equal(ids[2], world.View.Animals[0].Info.Accessory);
        }

        [Fact]
        public void ShopButtonOpensTheShopWhoseListBuysAnAnimal()
        {
            // Level 2 and the finished feeding tutorial together, then a reload, bring up the shop
            // button.
            FarmJobTests.ToLevel(world, 2); // the shop button shows from level 2
            world.Get<TriggerSystem>().ChangeBlockStatus("tutorial_feed_animal", BlockStatus.FINISHED);
            world.Reload();
            Click(Panel<FarmPanel>(), "ShopButton");
            var shop = Panel<ShopPanel>();
            var animals = world.Get<ShopItemsInfo>().ShopAnimals;
            // The list's views follow the shop's animal order (the counts are checked equal), so
            // this index picks the red horse's view.
            var horse = animals.ToList().FindIndex(a => a.Type == AnimalType.Horse_Red);
            var list = shop.transform.Find("AnimalsTab/ListView").GetComponent<ListView>();
            Assert.Equal(animals.Count(), list.Values.Count);

            Tap.On(list.Views[horse].gameObject);
            world.Run(() => false, 1f);

            Assert.Equal(2, Barn.HorseShoes);
            Assert.NotNull(world.View.GetAnimalByType(AnimalType.Horse_Red));
        }

        [Fact]
        public void BarnShowsWhatTheInventoryHolds()
        {
            // Four apples in the inventory must show as "4" on the apple row of the barn that the
            // feeder's bubble opens.
            Barn.Add(Resource.Apple, 4);
            Tap.On(world.View.GetBuildingByType(BuildingType.Feeder), "Graphics/Collider");
            var bubble = Panel<ValroNex.Farm.MapObjects.Buildings.FeederBubble>();
            Assert.True(world.Run(() => bubble.transform.Find("Bubble").gameObject.activeSelf, 3f), "the feeder's bubble did not show");
            var barn = Panel<BarnPanel>();
            var opened = false;
            barn.Opened += () => opened = true;
            Click(bubble, "Bubble");
            Assert.True(opened);

            var list = barn.transform.Find("SimpleResourcesTab/ListView").GetComponent<ListView>();
            // The list's values are barn resource items, in the same order as its views.
            var index = list.Values.Cast<ValroNex.Farm.Barn.ResourceItem>().ToList().FindIndex(r => r.Resource == Resource.Apple);
            Assert.True(index >= 0);
            Assert.Equal("4", list.Views[index].GetElement<Text>("count").text);
        }

        // Locked task-list cards say when they open and have no button; an open card's button shows its quest's window.
        [Fact]
        public void TaskListCardsTellWhenTheyOpenAndAnOpenCardShowsItsQuest()
        {
            // A one-second wait before opening the task list; the card checked is the second one.
            world.Run(() => false, 1f);
            Tap.On(Panel<AggregatorButton>().gameObject);
            var card = Panel<AggregatorPanel>().GetComponentsInChildren<AggregatorPanelCard>()[1];
            var text = card.transform.Find("Description").GetComponent<Text>().text;
            Assert.Equal(string.Format(Strings.Get("aggregator_calendar_locked"), 1), text);
            // The key contains "aggregator", so this fails if the raw key shows in place of its
            // text.
            Assert.DoesNotContain("aggregator", text);
            Assert.False(card.transform.Find("buttonGo").gameObject.activeSelf);

            // Same unlock steps as the shop test; afterwards the second card's button must open
            // the farm quests window within 3 seconds.
            FarmJobTests.ToLevel(world, 2);
            world.Get<TriggerSystem>().ChangeBlockStatus("tutorial_feed_animal", BlockStatus.FINISHED);
            world.Reload();
            world.Run(() => false, 1f);
            Tap.On(Panel<AggregatorButton>().gameObject);
            card = Panel<AggregatorPanel>().GetComponentsInChildren<AggregatorPanelCard>()[1];
            Tap.On(card, "buttonGo");
            Assert.True(world.Run(() => Panel<ValroNex.FarmQuests.FarmQuestsWindow>() != null, 3f));
        }

        [Fact]
        public void GatheredResourceAnAnimalWishesForFliesToIt()
        {
            var resource = world.View.Animals[0].Controller.Wish.Resource;
            var drops = Panel<FarmResourcesViewController>();
            // One resource of the sheep's wished type at the origin, with no overlay, then a
            // one-second wait before gathering it.
            drops.SpawnResourceObjects(Vector3.zero, Vector3.zero, 3f, resource, 1, null, withOverlay: false);
            world.Run(() => false, 1f);
            drops.GatherResources();
            Assert.True(world.Run(() => Panel<AnimalResourceScreenView>() != null, 3f), "nothing flew to the animal");
        }

        [Fact]
        public void ScrollWheelZoomsTheCameraIn()
        {
            var camera = Panel<CameraController>();
            world.Run(() => !camera.IsLocking, 3f);
            var zoom = camera.ZoomFactor;

            // An upward scroll held for about 0.05 seconds, then released, must lower the zoom
            // factor.
            HeadlessPlayer.ScrollDelta = new Vector2(0f, 1f);
            world.Run(() => false, 0.05f);
            HeadlessPlayer.ScrollDelta = Vector2.zero;
            world.Run(() => false, 0.5f);

            Assert.True(camera.ZoomFactor < zoom, zoom + " " + camera.ZoomFactor);
        }

        [Fact]
        public void AnimateCameraCommandFliesThePathAndReturns()
        {
            var controller = Panel<CameraController>();
            var camera = controller.transform;

            // One second in, the camera must still be locked and within a unit of (20, 30, 0);
            // after two more seconds it must be free and more than a unit away from (40, 20, 20).
            Assert.True(CommandHandlers.Execute("Animate_Camera intro 2 0"));
            world.Run(() => false, 1f);
            Assert.True(controller.IsLocking);
            Assert.True(Vector3.Distance(new Vector3(20f, 30f, 0f), camera.position) < 1f, camera.position.ToString());

            world.Run(() => false, 2f);
            Assert.False(controller.IsLocking);
            Assert.True(Vector3.Distance(new Vector3(40f, 20f, 20f), camera.position) > 1f, camera.position.ToString());
        }

        [Fact]
        public void AnimateCameraCommandOnAPathTheFarmHasNotLeavesTheCameraFree()
        {
            var controller = Panel<CameraController>();

            // The command itself still succeeds, but a path the farm lacks must not lock the
            // camera.
            Assert.True(CommandHandlers.Execute("Animate_Camera sunset 2 0"));
            world.Run(() => false, 1f);

            Assert.False(controller.IsLocking);
        }
    }
}
