/*
 * Each test builds a FarmWorld, often seeding state in the callback before the farm loads, then
 * drives the game with simulated frames, taps on named children and direct controller calls, and
 * asserts on UI state, stock and currency. Event resolves the instances registered under the snow
 * adventure's scene name. Find locates objects in the loaded scenes, and Click taps a path under a
 * component. PastTheTutorial finishes every trigger block listed in the game's triggers.json. The
 * collection attribute puts the tests in one xUnit collection, so they do not run in parallel with
 * each other on the shared static HeadlessPlayer.
 */
using System;
using System.Linq;
using Discord;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ValroNex.Events;
using ValroNex.Events.SnowAdventure;
using ValroNex.Farm;
using ValroNex.Farm.Aggregator;
using ValroNex.Farm.Camera;
using ValroNex.Farm.DailyBonus;
using ValroNex.Farm.Info;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.UI;
using ValroNex.FarmQuests;
using ValroNex.Inventories;
using ValroNex.Match3;
using ValroNex.Match3.Boosters;
using ValroNex.Triggers;
using ValroNex.Farm.Shop;
using ValroNex.Tests.Farm;
using ValroNex.UI;
using ValroNex.User;
using ValroNex.Wishes;
using Xunit;

namespace ValroNex.Tests.FarmFeatures
{
    // One test per farm feature, on the farm as the program brings it up.
    [Collection("HeadlessPlayer")]
    public class FarmFeatureTests
    {
        private class EventDep<T>
        {
            /// <summary>
            /// Keyed by the event scene's name, so the snow adventure's own lives, progress and
            /// resources come back instead of the farm's.
            /// </summary>
            [UnityDI.Dependency(SnowAdventureProgress.SceneName)] public T value;
        }

        private static T Event<T>() { var d = new EventDep<T>(); Core.BuildUp(d); return d.value; }

        private static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

        private static void Click(Component root, string path)
        {
            Tap.On(root, path);
        }

        // A player past the farm tutorial: its blocks no longer hold the farm's event queue.
        private static void PastTheTutorial(FarmWorld world)
        {
            var triggers = world.Get<TriggerSystem>();
            // Reads triggers.json from the Resources folder that FarmWorld set up, and marks the
            // "key" of each entry under "blocks" as finished.
            var data = JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(HeadlessPlayer.ResourcesPath, "triggers.json")));
            foreach (var block in data["blocks"])
            {
                triggers.ChangeBlockStatus((string)block["key"], BlockStatus.FINISHED);
            }
        }

        [Fact]
        public void CalendarWindowOffersTheDayRewardOnceADay()
        {
            // A player at level 7 who is past the tutorial is offered the calendar as the farm
            // comes up.
            using (var world = new FarmWorld(w => { PastTheTutorial(w); FarmJobTests.ToLevel(w, 7); }))
            {
                var user = world.Get<UserController>();
                var diamonds = user.Diamonds;
                Assert.True(world.Run(() => Find<DailyBonusCalendarWindow>() != null, 10f), "the calendar was not offered");
                Click(Find<DailyBonusCalendarWindow>(), "ClaimBtn");
                Assert.True(world.Run(() => Find<DailyBonusCalendarWindow>() == null, 2f));
                // The first claim of the day pays 5 diamonds.
                Assert.Equal(diamonds + 5, user.Diamonds);

                // Opening the window again and claiming on the same day pays nothing, so after a
                // second to settle the balance is still the starting count plus 5.
                world.Get<DailyBonusCalendar>().ShowCalendarWindow();
                Assert.True(world.Run(() => Find<DailyBonusCalendarWindow>() != null, 5f));
                Click(Find<DailyBonusCalendarWindow>(), "ClaimBtn");
                world.Run(() => false, 1f);
                Assert.Equal(diamonds + 5, user.Diamonds);
            }
        }

        [Fact]
        public void TaskListShowsTheCurrentCardsAndFollowsTheirQuests()
        {
            using (var world = new FarmWorld())
            {
                world.Run(() => false, 1f);
                // The button's onClick is invoked directly, with no tap, after a second of frames.
                Find<AggregatorButton>().GetComponent<Button>().onClick.Invoke();
                var panel = Find<AggregatorPanel>();
                Assert.True(panel != null && panel.IsShowed);
                var cards = panel.GetComponentsInChildren<AggregatorPanelCard>();
                // The panel shows one card per entry summed over the controller's card groups, and
                // a new farm shows 3 of them.
                Assert.Equal(world.Get<AggregatorController>().Cards.Sum(c => c.Count()), cards.Length);
                Assert.Equal(3, cards.Length);

                // Completing the animal quest changes the second card's description at once, with
                // no frames run.
                world.Get<FarmQuestControllerForUi>().AnimalQuest.TakeAction();
                Assert.Equal(Strings.Get("aggregator_farm_task_complete"), cards[1].transform.Find("Description").GetComponent<Text>().text);
            }
        }

        [Fact]
        public void HintPointsAtTheBlockerReadyToClear()
        {
            using (var world = new FarmWorld(FarmWorld.WithSheep))
            {
                var hint = Find<HintPanel>().GetComponent<CanvasGroup>();
                world.Run(() => false, 1f);
                // After a second the hint is still fully transparent, since nothing is ready yet.
                Assert.Equal(0f, hint.alpha);

                // Gives a toolbox, then buys a red horse through the shop data.
                world.Get<ResourceInventoryController>().Add(Resource.Toolbox, 1);
                world.Get<ShopItemsInfo>().ShopAnimals.First(a => a.Type == AnimalType.Horse_Red).TryBuy();
                // the purchase zooms on the horse: the player names it and taps to zoom out
                var panel = Find<AnimalPanel>();
                var overlay = Find<EventInterceptionOverlay>();
                // Waits until the naming panel is fully shown and the overlay is gone before
                // confirming the name.
                Assert.True(world.Run(() => panel.transform.Find("ChangeNamePanel").GetComponent<CanvasGroup>().alpha == 1f && !overlay.IsShowing, 5f));
                Tap.On(panel, "ChangeNamePanel/ConfirmButton");
                world.Run(() => false, 2.5f);
                Tap.On(overlay, "Blocker");

                Assert.True(world.Run(() => hint.alpha == 1f, 15f), "no hint shown");
                // the dog house can be upgraded too; the hint takes the target nearest the camera's point
                var blocker = world.View.GetBuildingByType(BuildingType.Blocker_0);
                // Centering the camera on the blocker makes it the nearest target, so the hint's
                // banner must move under it.
                world.Get<CameraController>().CenterCamera(blocker.Graphics.CenteringPointObject.position);
                Assert.True(world.Run(() => hint.alpha == 1f && blocker.GetComponentsInChildren<Transform>().Any(t => t.name == "Banner"), 5f), "the hint is not on the blocker");
            }
        }

        // Back on the farm after level 23, at which the three-lines pack opens (its lesson comes at level 24): the reward window, then the first puppy
        // runs in; a tap opens the shop with that pack free and the hand on its buy button; a tap there adds the pack to
        // the stock, and closing the shop frees the farm.
        [Fact]
        public void PuppyRunsInWithThePackOpenedOnTheLevelWon()
        {
            using (var world = new FarmWorld(w => { FarmWorld.WithSheep(w); PastTheTutorial(w); FarmJobTests.ToLevel(w, 23); }))
            {
                var stock = world.Get<ValroNex.Match3.Boosters.BoosterInventary>();
                var lines = ValroNex.Match3.Boosters.Info.BoosterType.PassiveLineBombs;
                // Reports a won level while the player is at 23, then raises the level to 24 and
                // reloads, as on the return from the level.
                world.Get<ValroNex.Wishes.Rewards.RewardController>().NotifyMatch3Won();
                FarmJobTests.ToLevel(world, 24);
                world.Reload();
                // The reward window is looked up again on each call by its name prefix, since it
                // appears only after some frames.
                Func<WindowBehaviour> reward = () => UnityEngine.Object.FindObjectsOfType<WindowBehaviour>().FirstOrDefault(w => w.name.StartsWith("EpicReward"));
                Assert.True(world.Run(() => reward() != null, 10f), "the reward window did not show");
                Click(reward(), "Close");
                var puppy = Find<PuppyZoneView>().transform.Find("Graphics/Puppy1").gameObject;
                var overlay = Find<EventInterceptionOverlay>();
                // The first puppy must be active while the overlay holds input.
                Assert.True(world.Run(() => puppy.activeSelf && overlay.IsShowing, 10f), "no puppy ran in");
                world.Run(() => false, 2.5f);
                Click(overlay, "Blocker");
                var shop = Find<BoosterShopPanel>();
                Assert.True(world.Run(() => shop.IsShown, 5f), "the shop did not open");
                var element = shop.GetShopElement(ValroNex.Match3.Boosters.BoostersPack.BoosterPackType.PassiveLineBombs).transform;
                Assert.Equal("Free", element.Find("Active/Price").GetComponent<Text>().text);
                ValroNex.Tutorial.TutorialInteractionZone zone = null;
                // The zone is assigned inside the condition so it is still at hand after Run
                // returns.
                Assert.True(world.Run(() => (zone = Find<ValroNex.Tutorial.TutorialInteractionZone>()) != null && zone.gameObject.activeInHierarchy, 5f), "no hand on the buy button");
                var diamonds = world.Get<UserController>().Diamonds;
                Tap.On(zone.gameObject);
                Assert.Equal(4, stock.GetBoosterCount(lines)); // the reward's one and the pack's three
                // The pack was free, so the diamond balance is unchanged.
                Assert.Equal(diamonds, world.Get<UserController>().Diamonds);
                world.Run(() => false, 2f);
                Click(shop, "Content/Close");
                var camera = Find<CameraController>();
                // The farm is free once the shop is hidden and the camera is neither locking nor
                // locked; the terrain input must be enabled again.
                Assert.True(world.Run(() => !shop.IsShown && !camera.IsLocking && !camera.Locked, 5f), "the farm is not free");
                Assert.True(Find<ValroNex.Farm.Terrain.TerrainInputHandler>().enabled);
            }
        }

        // Level 3 started from its window, which goes with the farm scene, and won: once the reward window on the return
        // is closed, a zoomed animal's exit shows and leaves the zoom.
        [Fact]
        public void ZoomExitShowsAfterTheRewardWindowOfALevelStartedFromItsWindow()
        {
            using (var world = new FarmWorld(w => { FarmWorld.WithSheep(w); PastTheTutorial(w); FarmJobTests.ToLevel(w, 3); }))
            {
                world.Run(() => false, 3f); // the scene loader's screen closes
                Click(Find<FarmPanel>(), "Match3Button");
                Assert.True(world.Run(() => Find<Match3LevelWindow>() != null, 5f), "no level window");
                Click(Find<Match3LevelWindow>(), "playButton");
                // Up to 30 s for the Match scene and its game controller to appear.
                Assert.True(world.Run(() => SceneManager.GetActiveScene().name == "Match" && Find<Match3GameController>() != null, 30f), "the level did not start");
                world.Run(() => false, 3f);
                // Wins the level through the command handler registered as "Match3Win"; the call
                // must report true.
                Assert.True(Opencoding.CommandHandlerSystem.CommandHandlers.Execute("Match3Win"));
                Func<WindowBehaviour> reward = () => UnityEngine.Object.FindObjectsOfType<WindowBehaviour>().FirstOrDefault(w => w.name.StartsWith("EpicReward"));
                // 40 s covers the return to the farm scene before the reward window appears.
                Assert.True(world.Run(() => reward() != null, 40f), "the reward window did not show");
                Click(reward(), "Close");
                var overlay = Find<EventInterceptionOverlay>(); // the level's drops wait under it
                world.Run(() => false, 1f);
                // A tap on the overlay's blocker gathers the drops, and the overlay must then
                // hide.
                Click(overlay, "Blocker");
                Assert.True(world.Run(() => !overlay.IsShowing, 5f), "the drops were not gathered");

                var sheep = Find<FarmView>().Animals[0];
                var barn = world.Get<ResourceInventoryController>();
                // The barn indexer gives the current count of the sheep's wished resource, and
                // spending all of it leaves 0.
                barn.Spend(sheep.Controller.Wish.Resource, barn[sheep.Controller.Wish.Resource]); // a plain zoom, which offers the exit
                Tap.On(sheep.gameObject);
                Assert.True(world.Run(() => sheep.IsZoomed, 5f), "no zoom on the sheep");
                world.Run(() => false, 1.5f);
                // After a second and a half the zoom's panel is up, and its unlock button serves
                // as the exit.
                var exit = Find<AnimalPanel>().transform.Find("UnlockButton");
                Assert.True(exit.GetComponent<Image>().enabled, "the zoom's exit is hidden");
                Tap.On(exit.gameObject);
                Assert.True(world.Run(() => !sheep.IsZoomed, 5f), "the exit did not leave the zoom");
            }
        }

        [Fact]
        public void DogHouseOpensItsDialog()
        {
            using (var world = new FarmWorld())
            {
                // The cast throws if the dog house building is not a DogBuildingView.
                var dogHouse = (DogBuildingView)world.View.GetBuildingByType(BuildingType.DogHouse);
                var dialog = dogHouse.transform.Find("Dialog");
                dogHouse.Say("woof");
                // Say fades the dialog fully in within 2 s and uses its simple variant with the
                // given text; HidePopup fades it back to 0.
                Assert.True(world.Run(() => dialog.GetComponent<CanvasGroup>().alpha == 1f, 2f));
                Assert.True(dialog.Find("Simple").gameObject.activeSelf);
                Assert.Equal("woof", dialog.Find("Simple/Text").GetComponent<Text>().text);

                dogHouse.HidePopup();
                Assert.True(world.Run(() => dialog.GetComponent<CanvasGroup>().alpha == 0f, 2f));
            }
        }

        [Fact]
        public void PhotoButtonEntersPhotoModeAndExitLeavesIt()
        {
            using (var world = new FarmWorld(PastTheTutorial))
            {
                var input = Find<ValroNex.Farm.Terrain.TerrainInputHandler>();
                var photo = Find<PhotographyPanel>();
                var farmPanel = Find<FarmPanel>().GetComponent<CanvasGroup>();
                world.Run(() => false, 1f);
                // Photo mode is set right away, with no frames run, while the farm panel only
                // fades out over up to 2 s.
                Click(Find<FarmPanel>(), "PhotoButton");
                Assert.Equal(ValroNex.Farm.Terrain.TerrainInputHandler.ExtraInputMode.Photography, input.ExtraMode);
                Assert.True(photo.transform.Find("ObjActive").gameObject.activeSelf);
                Assert.True(world.Run(() => farmPanel.alpha == 0f, 2f));
                Click(photo, "TakePhotoButton");
                // GameObject.Find returns only active objects, so after closing, the window counts
                // as gone whether it was destroyed or deactivated.
                var share = GameObject.Find("FacebookFarmLevelUpWindow");
                Assert.NotNull(share);
                Click(share.GetComponent<ValroNex.UI.WindowBehaviour>(), "Close");
                Assert.True(world.Run(() => GameObject.Find("FacebookFarmLevelUpWindow") == null || !GameObject.Find("FacebookFarmLevelUpWindow").activeInHierarchy, 2f));

                Click(photo, "ExitButton");
                // Exiting restores the normal input mode at once and fades the farm panel back in.
                Assert.Equal(ValroNex.Farm.Terrain.TerrainInputHandler.ExtraInputMode.None, input.ExtraMode);
                Assert.False(photo.transform.Find("ObjActive").gameObject.activeSelf);
                Assert.True(world.Run(() => farmPanel.alpha == 1f, 2f));
            }
        }

        [Fact]
        public void DogDailyBonusGameThrowsTheToyDigsUpTheGiftAndDropsItsReward()
        {
            using (var world = new FarmWorld(w =>
            {
                PastTheTutorial(w);
                // Reopens the daily bonus block that PastTheTutorial just finished, and sets the
                // session count to 2, before the farm loads.
                w.Get<TriggerSystem>().ChangeBlockStatus("daily_bonus_block", BlockStatus.ACTIVE);
                FarmJobTests.ToLevel(w, 3);
                w.Get<TriggerSystem>().SetIntParameter(TriggerIntParameters.sessions_count, 2);
            }))
            using (var errors = new ValroNex.Tests.Match3View.Errors())
            {
                // The calendar may or may not be offered; if it appears within 4 s it is claimed
                // so it does not block the dog house.
                if (world.Run(() => Find<DailyBonusCalendarWindow>() != null, 4f))
                {
                    Click(Find<DailyBonusCalendarWindow>(), "ClaimBtn");
                }
                var bonus = world.Get<ValroNex.Farm.DailyBonus.DailyBonusInfo>();
                // Counts diamond coin views in the scene, to tell whether the gift dropped new
                // ones.
                Func<int> diamondCoins = () => UnityEngine.Object.FindObjectsOfType<CoinView>().Count(c => c.CurCoinType == CoinView.CoinType.Diamonds);
                Assert.True(bonus.DailyBonusAvailable);
                Tap.On(world.View.GetBuildingByType(BuildingType.DogHouse), "Graphics/Collider");
                world.Run(() => false, 2f);
                Click(Find<ValroNex.DailyQuests.DailyQuestPanel>(), "DailyBonusButton");
                var view = Find<DailyBonusView>();
                var panel = Find<DailyBonusPanel>();
                Assert.True(world.Run(() => view.IsPlaying, 10f), "the dog did not start playing");
                // the tutorial's hand on the toy; a tap there throws it
                var tutorial = Find<ValroNex.Tutorial.FarmTutorialPanel>();
                var zone = tutorial.GetComponentInChildren<ValroNex.Tutorial.TutorialInteractionZone>(true);
                // The hand must sit at the toy's screen point; Unity's Vector2 equality tolerates
                // tiny float differences.
                var toy = (Vector2)Camera.main.WorldToScreenPoint(view.CurrentToy.transform.position);
                Assert.True(world.Run(() => tutorial.IsShowing && zone.gameObject.activeInHierarchy && (Vector2)zone.transform.position == toy, 5f), "no hand on the toy");
                // By the time the hand shows, the daily bonus block is already finished.
                Assert.Equal(BlockStatus.FINISHED, world.Get<TriggerSystem>().GetBlockStatus("daily_bonus_block"));
                world.Run(() => false, 0.5f);
                Tap.On(zone.gameObject, toy);
                // The tutorial tap counts as the first throw and leaves 3.
                Assert.True(world.Run(() => panel.ThrowsLeft == 3, 5f), "the tap threw no toy");

                // At most 10 presses, 1.5 s apart, stopping once no throws are left.
                for (var i = 0; i < 10 && panel.ThrowsLeft > 0; i++)
                {
                    Click(panel, "ThrowButton");
                    world.Run(() => false, 1.5f);
                }
                Assert.True(world.Run(() => panel.Gift != null, 10f), "the dog dug up no gift");
                Assert.Equal(ValroNex.Farm.DailyBonus.RewardType.Diamond, panel.Gift.Type);
                var coins = diamondCoins();
                var user = world.Get<UserController>();
                // The expected balance is taken before the gift is opened: the current count plus
                // the gift's count.
                var diamonds = user.Diamonds + panel.Gift.Count;
                Click(panel, "GiftButton");
                Assert.True(world.Run(() => diamondCoins() > coins, 5f), "the gift dropped no diamonds");
                Assert.Equal(diamonds, user.Diamonds);
                // Opening the gift uses up the day's bonus.
                Assert.False(bonus.DailyBonusAvailable);
                Assert.True(errors.List.Count == 0, errors.ToString());
            }
        }

        [Fact]
        public void SnowAdventureLevelWonAdvancesAndPaysItsStageReward()
        {
            using (var world = new FarmWorld())
            {
                // Sets the server time before the event window is asked for.
                FarmJobTests.ServerTime(world, new DateTime(2026, 12, 20, 12, 0, 0, DateTimeKind.Utc));
                var loader = world.Get<ValroNex.SceneLoading.SceneLoader>();
                // True once the named scene is active and no load is running, within 10 s.
                Func<string, bool> inScene = name => world.Run(() => SceneManager.GetActiveScene().name == name && !loader.IsAnySceneLoadingRightNow, 10f);
                Assert.True(inScene("Farm"));
                world.Get<EventsController>().ShowEventEnterWindow();
                Assert.True(inScene(SnowAdventureProgress.SceneName));

                var progress = Event<EventProgress>();
                progress.StartLevel(false);
                Assert.True(inScene("Match"));
                var user = world.Get<UserController>();
                var diamonds = user.Diamonds;
                // Wins the running level with the event's reward handler, which sends play back to
                // the event scene.
                world.Get<IMatch3Controller>().WinStartedLevel(Event<EventRewardHandler>(), 0, 0, new BoosterController(null), 0);

                Assert.True(inScene(SnowAdventureProgress.SceneName));
                // The win moves progress to level 1, marks a stage finished and pays 10 diamonds.
                Assert.Equal(1, progress.Level);
                Assert.True(progress.GetLastLevelType().HasFlag(EventLevelCompleteType.Stage));
                Assert.Equal(diamonds + 10, user.Diamonds);
            }
        }

        [Fact]
        public void SnowAdventureKeepsItsOwnLivesAndResources()
        {
            using (var world = new FarmWorld())
            {
                var lives = Event<IMatch3Lives>();
                var match3 = world.Get<IMatch3Controller>();
                var full = lives.Lives;
                // An event life is lost while the match-3 controller's lives stay full, so the two
                // counts are kept apart.
                Assert.True(lives.TryLoseLife());
                Assert.Equal(full - 1, lives.Lives);
                Assert.Equal(full, match3.Lives);
                Event<EventResourceController>().AddResource(Resource.Carrot, 2);

                // Both values must survive a save and a new Core on the same data.
                world.Restart();
                lives = Event<IMatch3Lives>();
                Assert.Equal(full - 1, lives.Lives);
                var resources = Event<EventResourceController>();
                // Removing 3 of the 2 carrots fails without removing any, since removing 2 then
                // succeeds; removing 1 more then fails. The farm's own stock never got the
                // carrots.
                Assert.False(resources.RemoveResource(Resource.Carrot, 3));
                Assert.True(resources.RemoveResource(Resource.Carrot, 2));
                Assert.False(resources.RemoveResource(Resource.Carrot, 1));
                Assert.Equal(0, world.Get<ResourceInventoryController>()[Resource.Carrot]);
            }
        }
    }
}
