using System;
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
            var zone = tutorial.GetComponentInChildren<TutorialInteractionZone>(true).gameObject;
            var text = tutorial.transform.Find("Content/TextPopup/Text").GetComponent<Text>();
            Assert.True(world.Run(() => text.text == Strings.Get("farm_tutorial_animal_buy_1"), 10f));
            world.Run(() => false, 0.5f);

            Tap.On(zone);
            Assert.True(world.Run(() => world.View.GetAnimalByType(AnimalType.Sheep_White) != null, 3f), "no sheep bought");
            var panel = UnityEngine.Object.FindObjectOfType<AnimalPanel>();
            var overlay = UnityEngine.Object.FindObjectOfType<EventInterceptionOverlay>();
            Assert.True(world.Run(() => panel.transform.Find("ChangeNamePanel").GetComponent<CanvasGroup>().alpha == 1f && !overlay.IsShowing, 5f), "no name panel");
            Tap.On(panel, "ChangeNamePanel/ConfirmButton");
            Assert.True(world.Run(() => triggers.IsTriggerDisposed("tutorial_buy_animal_1"), 5f), "the purchase did not finish");
            world.Run(() => false, 2.5f);
            Tap.On(overlay, "Blocker");
            Assert.True(world.Run(() => triggers.IsTriggerDisposed("tutorial_buy_animal_2"), 10f), "no zoom out");
            world.Run(() => false, 0.5f);
            Tap.On(zone);
            Assert.True(world.Run(() => triggers.GetBlockStatus("tutorial_buy_animal") == BlockStatus.FINISHED, 10f));

            FarmJobTests.ToLevel(world, 2); // the level won
            world.Reload();
            var shop = UnityEngine.Object.FindObjectOfType<FarmPanel>().transform.Find("ShopButton").GetComponent<CanvasGroup>();
            Assert.True(world.Run(() => shop.alpha == 1f && shop.interactable, 5f));
        }

        [Fact]
        public void FeedingBlockFeedsTheSheepShowsTheWayOutAndIsReadBackFinished()
        {
            world.Restart(w =>
            {
                FarmWorld.WithSheep(w);
                FarmJobTests.ToLevel(w, 2);
            });
            var triggers = world.Get<TriggerSystem>();
            Assert.True(world.Run(() => triggers.IsTriggerDisposed("tutorial_farm_feeding_auto_zoom_to_animal"), 10f));
            Assert.Equal(BlockStatus.IN_PROGRESS, triggers.GetBlockStatus("tutorial_feed_animal"));

            // the tutorial gave the sheep its food: zoomed in, the player feeds it
            var sheep = world.View.GetAnimalByType(AnimalType.Sheep_White);
            var level = sheep.Controller.Info.Level;
            Tap.On(sheep.gameObject);
            Assert.True(world.Run(() => triggers.IsTriggerDisposed("tutorial_farm_feeding_start"), 10f));
            var panel = UnityEngine.Object.FindObjectOfType<AnimalPanel>();
            var icon = panel.GetComponentInChildren<ValroNex.Interactions.SwipeInteractionIcon>();
            for (var i = 0; i < 10 && !triggers.IsTriggerDisposed("tutorial_farm_feeding_end"); i++)
            {
                Tap.On(icon.gameObject);
                world.Run(() => false, 0.6f);
            }
            Assert.True(world.Run(() => triggers.GetBlockStatus("tutorial_feed_animal") == BlockStatus.FINISHED, 10f));
            Assert.Equal(level + 1, sheep.Controller.Info.Level);
            Assert.True(triggers.IsTriggerDisposed("tutorial_farm_feeding_show_arrow"));
            Assert.True(panel.transform.Find("UnlockButton/ButtonUnlockAnim").gameObject.activeSelf);
            world.Run(() => false, 3f); // the sheep's evolution plays
            Tap.On(panel, "UnlockButton");
            Assert.True(world.Run(() => !sheep.IsZoomed, 5f));

            world.Restart();
            Assert.Equal(BlockStatus.FINISHED, world.Get<TriggerSystem>().GetBlockStatus("tutorial_feed_animal"));
            Assert.True(world.Get<TriggerSystem>().IsTriggerDisposed("tutorial_farm_feeding_show_arrow"));
        }

        [Fact]
        public void FeedingTheSheepToItsFirstUpgradeShowsTheGrownText()
        {
            world.Restart(w =>
            {
                FarmWorld.WithSheep(w);
                FarmJobTests.ToLevel(w, 2);
            });
            var triggers = world.Get<TriggerSystem>();
            Assert.True(world.Run(() => triggers.IsTriggerDisposed("tutorial_farm_feeding_auto_zoom_to_animal"), 10f));
            var sheep = world.View.GetAnimalByType(AnimalType.Sheep_White);
            var level = sheep.Controller.Info.Level;
            Tap.On(sheep.gameObject);
            Assert.True(world.Run(() => triggers.IsTriggerDisposed("tutorial_farm_feeding_start"), 10f));
            var icon = UnityEngine.Object.FindObjectOfType<AnimalPanel>().GetComponentInChildren<ValroNex.Interactions.SwipeInteractionIcon>();
            for (var i = 0; i < 10 && sheep.Controller.Info.Level == level; i++)
            {
                Tap.On(icon.gameObject);
                world.Run(() => false, 0.6f);
            }
            var tutorial = UnityEngine.Object.FindObjectOfType<FarmTutorialPanel>();
            var text = tutorial.transform.Find("Content/TextPopup/Text").GetComponent<Text>();
            Assert.True(world.Run(() => tutorial.IsShowing && text.text == Strings.Get("tutorial_animal_upgraded_first_time"), 5f));
        }

        // The reminder's hand comes when the fed sheep waits for taps, goes with a tap on it, and comes again
        // when the player taps the sheep instead of its wish icon.
        [Fact]
        public void TapReminderShowsAgainWhenItsMomentComesAgain()
        {
            world.Restart(w =>
            {
                FarmWorld.WithSheep(w);
                FarmJobTests.ToLevel(w, 2);
            });
            var triggers = world.Get<TriggerSystem>();
            Assert.True(world.Run(() => triggers.IsTriggerDisposed("tutorial_farm_feeding_auto_zoom_to_animal"), 10f));
            Tap.On(world.View.GetAnimalByType(AnimalType.Sheep_White).gameObject);
            Assert.True(world.Run(() => triggers.IsTriggerDisposed("tutorial_farm_feeding_start"), 10f));
            var tutorial = UnityEngine.Object.FindObjectOfType<FarmTutorialPanel>();
            var hand = tutorial.transform.Find("Content/Hand").gameObject;
            var zone = tutorial.GetComponentInChildren<TutorialInteractionZone>(true).gameObject;
            Assert.True(world.Run(() => tutorial.IsShowing && hand.activeInHierarchy, 8f), "no reminder");
            world.Run(() => false, 0.5f);
            Tap.On(zone);
            Assert.True(world.Run(() => !tutorial.IsShowing, 2f), "the reminder stays");

            world.Run(() => false, 2.5f);
            Tap.On(UnityEngine.Object.FindObjectOfType<AnimalPanel>(), "SwipeHandler");
            Assert.True(world.Run(() => tutorial.IsShowing && hand.activeInHierarchy, 3f), "no second reminder");
        }

        [Fact]
        public void CombingBlockHidesTheWayOutUntilTheInteractionEnds()
        {
            world.Restart(w =>
            {
                FarmWorld.WithSheep(w);
                w.Get<TriggerSystem>().ChangeBlockStatus("tutorial_feed_animal", BlockStatus.FINISHED);
                FarmJobTests.ToLevel(w, 3);
            });
            var triggers = world.Get<TriggerSystem>();
            var sheep = world.View.GetAnimalByType(AnimalType.Sheep_White);
            var wish = sheep.Controller.Wish;
            world.Get<ValroNex.Inventories.ResourceInventoryController>().Add(wish.Resource, wish.NeededForWish);

            Tap.On(sheep.gameObject);
            var panel = UnityEngine.Object.FindObjectOfType<AnimalPanel>();
            var unlock = panel.transform.Find("UnlockButton").GetComponent<Image>();
            Assert.True(world.Run(() => triggers.GetBlockStatus("tutorial_comb_animal") == BlockStatus.IN_PROGRESS && !unlock.enabled, 5f));
            var icon = panel.GetComponentInChildren<ValroNex.Interactions.SwipeInteractionIcon>();
            for (var i = 0; i < ((ValroNex.Wishes.WishInteractor)wish).InteractionNumber; i++)
            {
                Tap.On(icon.gameObject);
                world.Run(() => false, 0.6f);
            }

            Assert.True(world.Run(() => unlock.enabled, 10f));
            Assert.False(triggers.IsTriggerDisposed("tutorial_combing_start")); // rolled back for the next zoom
        }
    }
}
