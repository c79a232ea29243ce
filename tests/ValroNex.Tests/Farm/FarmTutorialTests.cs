/*
 * Plays the farm tutorials through taps on the tutorial panel's interaction zone, the buttons it
 * points at and the scene's overlays. Their progress is followed through the trigger system's
 * block statuses and disposed triggers. Most tests restart the world with a setup that builds the
 * state earlier levels leave, such as the sheep, a toolbox or finished blocks, and raise the saga
 * to the tutorial's level. Waits use world.Run on the panel's text, the zone and the camera, with
 * short fixed waits before taps. Several tests then reload or restart the farm to check what stays
 * finished.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ValroNex.Farm.Info;
using ValroNex.Farm.UI;
using ValroNex.Tutorial;
using ValroNex.Triggers;
using ValroNex.UI;
using Xunit;

namespace ValroNex.Tests.Farm
{
    // The farm tutorial chain as the farm scene runs it: its blocks start when their triggers get ready.
    [Collection("HeadlessPlayer")]
    public class FarmTutorialTests : IDisposable
    {
        /// <summary>
        /// No sheep: the world starts as a new game, which the first buy tutorial needs.
        /// </summary>
        private readonly FarmWorld world = new FarmWorld();

        public void Dispose()
        {
            world.Dispose();
        }

        // A new game played by taps: the pointed buy button buys the sheep, its name is confirmed, a tap zooms out,
        // the pointed match-3 button opens the level; back from the level the shop button shows again.
        [Fact]
        public void NewGameIsPlayedByTapsThroughTheBuyTutorial()
        {
            var triggers = world.Get<TriggerSystem>();
            var tutorial = UnityEngine.Object.FindObjectOfType<FarmTutorialPanel>();
            // Found even while inactive, since the zone is hidden between steps.
            var zone = tutorial.GetComponentInChildren<TutorialInteractionZone>(true).gameObject;
            var text = tutorial.transform.Find("Content/TextPopup/Text").GetComponent<Text>();
            // Texts are compared with what Strings gives for the key, not with fixed words.
            Assert.True(world.Run(() => text.text == Strings.Get("farm_tutorial_animal_buy_1"), 10f));
            world.Run(() => false, 0.5f);

            // The zone over the pointed buy button buys the sheep.
            Tap.On(zone);
            Assert.True(world.Run(() => world.View.GetAnimalByType(AnimalType.Sheep_White) != null, 3f), "no sheep bought");
            var panel = UnityEngine.Object.FindObjectOfType<AnimalPanel>();
            var overlay = UnityEngine.Object.FindObjectOfType<EventInterceptionOverlay>();
            // The tap waits until the name panel is fully shown and the event overlay has gone.
            Assert.True(world.Run(() => panel.transform.Find("ChangeNamePanel").GetComponent<CanvasGroup>().alpha == 1f && !overlay.IsShowing, 5f), "no name panel");
            Tap.On(panel, "ChangeNamePanel/ConfirmButton");
            Assert.True(world.Run(() => triggers.IsTriggerDisposed("tutorial_buy_animal_1"), 5f), "the purchase did not finish");
            // After the name is confirmed, 2.5 seconds pass before the overlay's blocker is tapped
            // to zoom out.
            world.Run(() => false, 2.5f);
            Tap.On(overlay, "Blocker");
            Assert.True(world.Run(() => triggers.IsTriggerDisposed("tutorial_buy_animal_2"), 10f), "no zoom out");
            world.Run(() => false, 0.5f);
            Tap.On(zone);
            Assert.True(world.Run(() => triggers.GetBlockStatus("tutorial_buy_animal") == BlockStatus.FINISHED, 10f));

            FarmJobTests.ToLevel(world, 2); // the level won
            world.Reload();
            // Back from the level, the shop button must be both fully shown and tappable.
            var shop = UnityEngine.Object.FindObjectOfType<FarmPanel>().transform.Find("ShopButton").GetComponent<CanvasGroup>();
            Assert.True(world.Run(() => shop.alpha == 1f && shop.interactable, 5f));
        }

        // Saga 4 as levels 1-3 leave it (the sheep, the toolbox of level 2): the arrow at the blocker, a tap opens its
        // window, the pointed submit clears it, the dog's phrase, a tap starts the level; back on the farm it is free.
        [Fact]
        public void MainAreaTutorialClearsTheBlockerByTapsAndLeavesTheFarmFree()
        {
            world.Restart(w =>
            {
                FarmWorld.WithSheep(w);
                w.Get<ValroNex.Inventories.ResourceInventoryController>().Add(ValroNex.Wishes.Resource.Toolbox, 1);
                FarmJobTests.ToLevel(w, 4);
            });
            var triggers = world.Get<TriggerSystem>();
            var tutorial = UnityEngine.Object.FindObjectOfType<FarmTutorialPanel>();
            var zone = tutorial.GetComponentInChildren<TutorialInteractionZone>(true).gameObject;
            var text = tutorial.transform.Find("Content/TextPopup/Text").GetComponent<Text>();
            Assert.True(world.Run(() => tutorial.IsShowing && text.text == Strings.Get("farm_tutorial_game_start_3"), 10f), "no arrow at the blocker");
            world.Run(() => false, 0.5f);
            // A tap on the panel itself, not on the zone, opens the blocker window.
            Tap.On(tutorial.gameObject);
            Assert.True(world.Run(() => UnityEngine.Object.FindObjectOfType<ClearBlockerDialog>() != null && zone.activeInHierarchy, 5f), "no hand on the window's submit");
            Tap.On(zone);
            Assert.True(world.Run(() => world.View.GetBuildingByType(BuildingType.Blocker_0) == null, 10f), "the blocker was not cleared");
            // The block finishes and the dog's closing phrase is on screen.
            Assert.True(world.Run(() => triggers.GetBlockStatus("tutorial_unlock_main_area") == BlockStatus.FINISHED && tutorial.IsShowing, 10f), "no closing phrase");
            world.Run(() => false, 2.5f);
            Tap.On(tutorial.gameObject);
            // The next tap leaves for the match-3 scene, named Match.
            Assert.True(world.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Match", 30f), "the level did not start");

            // The reload is the return from the level: no tutorial, the play button shown and the
            // camera not locked.
            world.Reload();
            var farmPanel = UnityEngine.Object.FindObjectOfType<FarmPanel>();
            Assert.True(world.Run(() => !tutorial.IsShowing && farmPanel.transform.Find("Match3Button").GetComponent<CanvasGroup>().alpha == 1f, 5f));
            Assert.False(world.Get<ValroNex.Farm.Camera.CameraController>().Locked);
            Tap.On(farmPanel, "Match3Button");
            Assert.True(world.Run(() => UnityEngine.Object.FindObjectOfType<ValroNex.Match3.Match3LevelWindow>() != null, 5f), "the play button did not open the level window");
        }

        // The blocker cleared before saga 4 (by its window or the dog's building quest): the main-area tutorial ends
        // at once and leaves the play button.
        [Fact]
        public void MainAreaTutorialEndsWhenTheBlockerIsAlreadyClearedAndLeavesThePlayButton()
        {
            world.Restart(w =>
            {
                FarmWorld.WithSheep(w);
                w.Get<ValroNex.Inventories.ResourceInventoryController>().Add(ValroNex.Wishes.Resource.Toolbox, 1);
                FarmJobTests.ToLevel(w, 3);
            });
            Tap.On(world.View.GetBuildingByType(BuildingType.Blocker_0), "Graphics/Collider");
            // At saga 3 the blocker is cleared by hand through its window, before its tutorial is
            // due.
            Tap.On(UnityEngine.Object.FindObjectOfType<ClearBlockerDialog>(), "SubmitBtn");
            Assert.True(world.Run(() => world.View.GetBuildingByType(BuildingType.Blocker_0) == null, 10f), "the blocker was not cleared");
            // Only then is the saga raised to 4 and the farm reloaded, so the tutorial meets an
            // area that is already open.
            FarmJobTests.ToLevel(world, 4);
            world.Reload();

            var triggers = world.Get<TriggerSystem>();
            Assert.True(world.Run(() => triggers.GetBlockStatus("tutorial_unlock_main_area") == BlockStatus.FINISHED, 10f), "the tutorial did not end");
            world.Run(() => false, 2f);
            var farmPanel = UnityEngine.Object.FindObjectOfType<FarmPanel>();
            // After two seconds the play button is fully shown.
            Assert.Equal(1f, farmPanel.transform.Find("Match3Button").GetComponent<CanvasGroup>().alpha);
            Tap.On(farmPanel, "Match3Button");
            Assert.True(world.Run(() => UnityEngine.Object.FindObjectOfType<ValroNex.Match3.Match3LevelWindow>() != null, 5f), "the play button did not open the level window");
        }

        // Saga 5 with what levels 1-4 leave (the sheep bought, the horseshoes of levels 1 and 3): the arrow at the shop
        // button opens the shop, the hand on the first animal on sale buys the horse, which is named and zoomed out of.
        [Fact]
        public void SecondAnimalTutorialBuysTheHorseByTaps()
        {
            world.Restart(w =>
            {
                // The sheep is bought through the shop rather than given, and the buy and feed
                // tutorials are marked done.
                w.Get<ValroNex.Farm.Shop.ShopItemsInfo>().ShopAnimals.First(a => a.Type == AnimalType.Sheep_White).TryBuy();
                w.Get<TriggerSystem>().ChangeBlockStatus("tutorial_buy_animal", BlockStatus.FINISHED);
                w.Get<TriggerSystem>().ChangeBlockStatus("tutorial_feed_animal", BlockStatus.FINISHED);
                w.Get<ValroNex.Inventories.ResourceInventoryController>().Add(ValroNex.Wishes.Resource.Horseshoe, 2);
                FarmJobTests.ToLevel(w, 5);
            });
            var triggers = world.Get<TriggerSystem>();
            var tutorial = UnityEngine.Object.FindObjectOfType<FarmTutorialPanel>();
            var zone = tutorial.GetComponentInChildren<TutorialInteractionZone>(true).gameObject;
            var text = tutorial.transform.Find("Content/TextPopup/Text").GetComponent<Text>();
            Assert.True(world.Run(() => zone.activeInHierarchy && text.text == Strings.Get("farm_tutorial_animal_buy_again"), 10f), "no arrow at the shop button");
            world.Run(() => false, 0.5f);
            Tap.On(zone);
            // The block counts as finished once the shop is open, while the hand still points at a
            // buy button.
            Assert.True(world.Run(() => triggers.GetBlockStatus("tutorial_buy_second_animal") == BlockStatus.FINISHED && zone.activeInHierarchy, 5f), "no hand on a buy button");
            world.Run(() => false, 0.5f);
            Tap.On(zone);
            Assert.True(world.Run(() => world.View.GetAnimalByType(AnimalType.Horse_Red) != null, 3f), "no horse bought");
            var panel = UnityEngine.Object.FindObjectOfType<AnimalPanel>();
            var overlay = UnityEngine.Object.FindObjectOfType<EventInterceptionOverlay>();
            Assert.True(world.Run(() => panel.transform.Find("ChangeNamePanel").GetComponent<CanvasGroup>().alpha == 1f && !overlay.IsShowing, 5f), "no name panel");
            Tap.On(panel, "ChangeNamePanel/ConfirmButton");
            world.Run(() => false, 2.5f);
            Tap.On(overlay, "Blocker");
            // Ends with the horse no longer zoomed and the tutorial gone.
            Assert.True(world.Run(() => !world.View.GetAnimalByType(AnimalType.Horse_Red).IsZoomed && !tutorial.IsShowing, 10f), "no zoom out");
        }

        // Saga 8: the arrow at the dog house opens its daily quests, the hand on the panel's button leaves them; the
        // farm's queue goes on and the tutorial is not shown again. Opened again by a tap, the panel leaves the farm free.
        [Fact]
        public void DailyQuestTutorialOpensTheQuestsAndLeavesThemByTaps()
        {
            world.Restart(w =>
            {
                FarmWorld.WithSheep(w);
                // The earlier tutorials are marked finished, so only the daily quest one is due at
                // saga 8.
                foreach (var block in new[] { "tutorial_feed_animal", "tutorial_unlock_main_area", "tutorial_buy_second_animal" })
                    w.Get<TriggerSystem>().ChangeBlockStatus(block, BlockStatus.FINISHED);
                FarmJobTests.ToLevel(w, 8);
            });
            var triggers = world.Get<TriggerSystem>();
            var tutorial = UnityEngine.Object.FindObjectOfType<FarmTutorialPanel>();
            var zone = tutorial.GetComponentInChildren<TutorialInteractionZone>(true).gameObject;
            var text = tutorial.transform.Find("Content/TextPopup/Text").GetComponent<Text>();
            var quests = UnityEngine.Object.FindObjectOfType<ValroNex.DailyQuests.DailyQuestPanel>();
            Assert.True(world.Run(() => zone.activeInHierarchy && text.text == Strings.Get("farm_tutorial_daily_quest_0"), 10f), "no arrow at the dog house");
            world.Run(() => false, 0.5f);
            Tap.On(zone);
            Assert.True(world.Run(() => quests.IsShown && zone.activeInHierarchy && text.text == Strings.Get("farm_tutorial_daily_quest_1"), 5f), "no hand on the quests");
            world.Run(() => false, 0.5f);
            Tap.On(zone);
            var camera = world.Get<ValroNex.Farm.Camera.CameraController>();
            // Leaving the quests must free the camera and hide the tutorial.
            Assert.True(world.Run(() => !quests.IsShown && !camera.Locked && !tutorial.IsShowing, 5f), "the quests were not left");
            Assert.Equal(BlockStatus.FINISHED, triggers.GetBlockStatus("tutorial_daily_quest"));

            // no bonus waits in the first session: the button the panel offers leaves the farm free
            Tap.On(world.View.GetBuildingByType(BuildingType.DogHouse), "Graphics/Collider");
            Assert.True(world.Run(() => quests.IsShown, 5f), "the quests did not open");
            world.Run(() => false, 2f);
            // Whichever of the two buttons the panel shows is tapped.
            Tap.On(quests, quests.transform.Find("DailyBonusButton").gameObject.activeInHierarchy ? "DailyBonusButton" : "UnlockButton");
            var farmPanel = UnityEngine.Object.FindObjectOfType<FarmPanel>();
            Assert.True(world.Run(() => !camera.Locked && !camera.IsLocking && farmPanel.IsUnlocked, 5f), "the farm is not free");

            // After a reload the finished tutorial stays hidden.
            world.Reload();
            world.Run(() => false, 2f);
            Assert.False(UnityEngine.Object.FindObjectOfType<FarmTutorialPanel>().IsShowing);
        }

        // The first quest window: the dog's text, a tap, the hand on the quest's confirm button; its tap finishes the tutorial.
        [Fact]
        public void BuildingQuestTutorialFinishesByTheConfirmButtonsTap()
        {
            world.Restart(w =>
            {
                FarmWorld.WithSheep(w);
                w.Get<TriggerSystem>().ChangeBlockStatus("tutorial_feed_animal", BlockStatus.FINISHED);
                // Saga 3 with feeding finished, so the building quest button appears on the HUD.
                FarmJobTests.ToLevel(w, 3);
            });
            var triggers = world.Get<TriggerSystem>();
            var tutorial = UnityEngine.Object.FindObjectOfType<FarmTutorialPanel>();
            var zone = tutorial.GetComponentInChildren<TutorialInteractionZone>(true).gameObject;
            var text = tutorial.transform.Find("Content/TextPopup/Text").GetComponent<Text>();
            var hud = UnityEngine.Object.FindObjectOfType<FarmPanel>();
            Assert.True(world.Run(() => hud.transform.Find("FarmQuestsPanel/BuildingsButton").gameObject.activeInHierarchy, 3f));
            Tap.On(hud, "FarmQuestsPanel/BuildingsButton");
            Assert.True(world.Run(() => tutorial.IsShowing && text.text == Strings.Get("tutorial_farm_quest_building_0"), 5f), "no text of the dog");
            Tap.On(tutorial.gameObject);
            // A tap on the panel moves on to the hand, a step marked by the disposal of the _1
            // trigger.
            Assert.True(world.Run(() => zone.activeInHierarchy && triggers.IsTriggerDisposed("tutorial_farm_quest_building_1"), 5f), "no hand on the confirm button");
            world.Run(() => false, 0.5f);
            Tap.On(zone);
            Assert.True(world.Run(() => triggers.GetBlockStatus("tutorial_farm_quest_building") == BlockStatus.FINISHED && !tutorial.IsShowing, 5f));
        }

        [Fact]
        public void FeedingBlockFeedsTheSheepShowsTheWayOutAndIsReadBackFinished()
        {
            // the tutorial gave the sheep its food: zoomed in, the player feeds it; its first upgrade has its text
            var triggers = StartTheFeedingTutorial();
            var sheep = world.View.GetAnimalByType(AnimalType.Sheep_White);
            var level = sheep.Controller.Info.Level;
            var panel = UnityEngine.Object.FindObjectOfType<AnimalPanel>();
            var icon = panel.GetComponentInChildren<ValroNex.Interactions.SwipeInteractionIcon>();
            // Up to ten taps on the swipe icon, 0.6 seconds apart, stopping once the feeding-end
            // trigger is disposed; the bound keeps the loop finite.
            for (var i = 0; i < 10 && !triggers.IsTriggerDisposed("tutorial_farm_feeding_end"); i++)
            {
                Tap.On(icon.gameObject);
                world.Run(() => false, 0.6f);
            }
            Assert.True(world.Run(() => triggers.GetBlockStatus("tutorial_feed_animal") == BlockStatus.FINISHED, 10f));
            // One feeding raises the sheep exactly one level.
            Assert.Equal(level + 1, sheep.Controller.Info.Level);
            var tutorial = UnityEngine.Object.FindObjectOfType<FarmTutorialPanel>();
            var text = tutorial.transform.Find("Content/TextPopup/Text").GetComponent<Text>();
            Assert.True(world.Run(() => tutorial.IsShowing && text.text == Strings.Get("tutorial_animal_upgraded_first_time"), 5f), "no text for the first upgrade");
            Assert.True(triggers.IsTriggerDisposed("tutorial_farm_feeding_show_arrow"));
            Assert.True(panel.transform.Find("UnlockButton/ButtonUnlockAnim").gameObject.activeSelf);
            world.Run(() => false, 3f); // the sheep's evolution plays, under the event overlay
            var overlay = UnityEngine.Object.FindObjectOfType<EventInterceptionOverlay>();
            // The way out is tapped through the overlay that covers the panel.
            Tap.Through(overlay, panel.transform.Find("UnlockButton"));
            Assert.True(world.Run(() => !sheep.IsZoomed && !overlay.IsShowing, 5f));

            // The restart reads back the finished block and the disposed arrow trigger.
            world.Restart();
            Assert.Equal(BlockStatus.FINISHED, world.Get<TriggerSystem>().GetBlockStatus("tutorial_feed_animal"));
            Assert.True(world.Get<TriggerSystem>().IsTriggerDisposed("tutorial_farm_feeding_show_arrow"));
        }

        // The reminder's hand comes when the fed sheep waits for taps, goes with a tap on it, and comes again
        // when the player taps the sheep instead of its wish icon.
        [Fact]
        public void TapReminderShowsAgainWhenItsMomentComesAgain()
        {
            StartTheFeedingTutorial();
            var tutorial = UnityEngine.Object.FindObjectOfType<FarmTutorialPanel>();
            var hand = tutorial.transform.Find("Content/Hand").gameObject;
            var zone = tutorial.GetComponentInChildren<TutorialInteractionZone>(true).gameObject;
            // The reminder's hand has up to eight seconds to appear.
            Assert.True(world.Run(() => tutorial.IsShowing && hand.activeInHierarchy, 8f), "no reminder");
            world.Run(() => false, 0.5f);
            Tap.On(zone);
            Assert.True(world.Run(() => !tutorial.IsShowing, 2f), "the reminder stays");

            world.Run(() => false, 2.5f);
            // Tapping the sheep's swipe area instead of its icon must bring the reminder back.
            Tap.On(UnityEngine.Object.FindObjectOfType<AnimalPanel>(), "SwipeHandler");
            Assert.True(world.Run(() => tutorial.IsShowing && hand.activeInHierarchy, 3f), "no second reminder");
        }

        // Saga 2 with the sheep: the feeding tutorial zooms on it, and a tap on the sheep starts the feeding.
        private TriggerSystem StartTheFeedingTutorial()
        {
            // Restart replaces the farm, so callers look up scene objects only after this returns.
            world.Restart(w =>
            {
                FarmWorld.WithSheep(w);
                FarmJobTests.ToLevel(w, 2);
            });
            var triggers = world.Get<TriggerSystem>();
            // Waits for the automatic zoom, then taps the sheep and waits for the trigger that
            // starts the feeding.
            Assert.True(world.Run(() => triggers.IsTriggerDisposed("tutorial_farm_feeding_auto_zoom_to_animal"), 10f));
            Assert.Equal(BlockStatus.IN_PROGRESS, triggers.GetBlockStatus("tutorial_feed_animal"));
            Tap.On(world.View.GetAnimalByType(AnimalType.Sheep_White).gameObject);
            Assert.True(world.Run(() => triggers.IsTriggerDisposed("tutorial_farm_feeding_start"), 10f));
            return triggers;
        }

        // At saga 3 the horse's feeding zoom leaves the way out; its next wish, combing, starts the tutorial: the way
        // out hides, the swipe hand closes on a tap, combing brings the way out back.
        [Fact]
        public void CombingBlockStartsOnACombingWishAndHidesTheWayOutUntilTheInteractionEnds()
        {
            world.Restart(w =>
            {
                FarmWorld.WithSheep(w);
                // The horse is added straight to the farm model, with the id GetNextAnimalId
                // gives, without a purchase.
                w.Farm<ValroNex.Farm.FarmControllerAnimalHandler>().AddAnimal(new ValroNex.Farm.Info.AnimalState { Id = ValroNex.Farm.Info.AnimalState.GetNextAnimalId(), Type = AnimalType.Horse_Red, Name = "Red" });
                foreach (var block in new[] { "tutorial_feed_animal", "tutorial_exit_animal_panel" })
                    w.Get<TriggerSystem>().ChangeBlockStatus(block, BlockStatus.FINISHED);
                FarmJobTests.ToLevel(w, 3);
            });
            var triggers = world.Get<TriggerSystem>();
            var barn = world.Get<ValroNex.Inventories.ResourceInventoryController>();
            var panel = UnityEngine.Object.FindObjectOfType<AnimalPanel>();
            var unlock = panel.transform.Find("UnlockButton").GetComponent<Image>();
            var horse = world.View.GetAnimalByType(AnimalType.Horse_Red);
            // Fills the barn for the horse's current wish, taps the horse and waits for the zoom;
            // the cast to WishInteractor throws if the wish is of another kind.
            Func<ValroNex.Wishes.WishInteractor> zoom = () =>
            {
                var wish = horse.Controller.Wish;
                barn.Add(wish.Resource, wish.NeededForWish);
                Tap.On(horse.gameObject);
                Assert.True(world.Run(() => horse.IsZoomed, 5f), "no zoom");
                world.Run(() => false, 1f);
                return (ValroNex.Wishes.WishInteractor)wish;
            };
            // Taps the swipe icon as many times as the wish asks, 0.6 seconds apart.
            Action<ValroNex.Wishes.WishInteractor> interact = wish =>
            {
                var icon = panel.GetComponentInChildren<ValroNex.Interactions.SwipeInteractionIcon>();
                for (var i = 0; i < wish.InteractionNumber; i++)
                {
                    Tap.On(icon.gameObject);
                    world.Run(() => false, 0.6f);
                }
            };

            interact(zoom());
            // On the feeding wish the combing tutorial stays off and the way out stays enabled.
            Assert.True(triggers.GetBlockStatus("tutorial_comb_animal") != BlockStatus.IN_PROGRESS && unlock.enabled, "combing tutorial on feeding");
            world.Run(() => false, 3f); // the evolution plays
            Tap.Through(UnityEngine.Object.FindObjectOfType<EventInterceptionOverlay>(), panel.transform.Find("UnlockButton"));
            Assert.True(world.Run(() => !horse.IsZoomed, 5f), "the zoom was not left");
            world.Run(() => false, 2f);

            var combing = zoom();
            // The horse's next wish must be combing, which starts the tutorial and disables the
            // way out.
            Assert.Equal(ValroNex.Wishes.Resource.Comb, combing.Resource);
            var zone = UnityEngine.Object.FindObjectOfType<FarmTutorialPanel>().GetComponentInChildren<TutorialInteractionZone>(true);
            Assert.True(world.Run(() => triggers.GetBlockStatus("tutorial_comb_animal") == BlockStatus.IN_PROGRESS && !unlock.enabled, 5f), "no combing tutorial");
            Assert.True(world.Run(() => zone.gameObject.activeInHierarchy && zone.CurrentMode == TutorialInteractionZone.Mode.Drag, 3f), "no swipe hand");
            world.Run(() => false, 0.5f);
            // A tap closes the drag hand before the combing taps begin.
            Tap.On(zone.gameObject);
            Assert.True(world.Run(() => !zone.gameObject.activeInHierarchy, 2f), "the swipe hand did not close");
            interact(combing);
            Assert.True(world.Run(() => unlock.enabled, 10f), "no way out");
            Assert.False(triggers.IsTriggerDisposed("tutorial_combing_start")); // rolled back for the next zoom
        }

        // The calendar opens at level 7: locked on the session's first farm load, it is shown by its tutorial on the
        // return to the farm at level 7, closes by its button, and the tutorial is over.
        [Fact]
        public void CalendarTutorialShowsTheCalendarOnTheReturnItOpensOn()
        {
            world.Restart(w =>
            {
                FarmWorld.WithSheep(w);
                FarmJobTests.ToLevel(w, 6);
                foreach (var block in new[] { "tutorial_buy_animal", "tutorial_feed_animal", "tutorial_exit_animal_panel", "tutorial_unlock_main_area", "tutorial_buy_second_animal" })
                    w.Get<TriggerSystem>().ChangeBlockStatus(block, BlockStatus.FINISHED);
            });
            // A method group, so each call searches the scene again and sees the window come and
            // go.
            Func<ValroNex.Farm.DailyBonus.DailyBonusCalendarWindow> calendar = UnityEngine.Object.FindObjectOfType<ValroNex.Farm.DailyBonus.DailyBonusCalendarWindow>;
            // The wait must fail: four seconds at saga 6 pass without the calendar.
            Assert.False(world.Run(() => calendar() != null, 4f), "the calendar shows before it opens");

            FarmJobTests.ToLevel(world, 7); // the level won
            world.Reload();
            // Raised to 7 and reloaded, the farm opens the calendar on this return.
            Assert.True(world.Run(() => calendar() != null, 10f), "no calendar");
            Tap.On(calendar(), "Exit");
            Assert.True(world.Run(() => calendar() == null, 2f), "the calendar stays");
            Assert.Equal(BlockStatus.FINISHED, world.Get<TriggerSystem>().GetBlockStatus("tutorial_calendar_window"));
        }
    }
}
