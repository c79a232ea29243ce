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

        [Fact]
        public void FreshFarmTutorialOpensTheShopAtTheBuyButton()
        {
            var triggers = world.Get<TriggerSystem>();
            var shop = UnityEngine.Object.FindObjectOfType<ShopPanel>();
            Assert.True(world.Run(() => triggers.GetBlockStatus("tutorial_buy_animal") == BlockStatus.IN_PROGRESS, 5f));
            var list = shop.GetComponent<TutorialObjectContainer>().GetObject<ListView>("shop_list_view");
            var text = UnityEngine.Object.FindObjectOfType<FarmTutorialPanel>().transform.Find("Content/TextPopup/Text").GetComponent<Text>();
            Assert.True(world.Run(() => list.Views.Count > 0 && text.text == Strings.Get("farm_tutorial_animal_buy_1"), 10f));
            Assert.True(triggers.IsTriggerDisposed("tutorial_buy_animal_0"));

            // the player taps the pointed buy button: the step closes
            world.Run(() => false, 0.5f);
            UnityEngine.Object.FindObjectOfType<FarmTutorialPanel>().GetComponentInChildren<TutorialInteractionZone>().OnPointerClick(null);
            Assert.True(triggers.IsTriggerDisposed("tutorial_buy_animal_0_complete"));
        }

        [Fact]
        public void FeedingBlockFeedsTheSheepShowsTheWayOutAndIsReadBackFinished()
        {
            var triggers = world.Get<TriggerSystem>();
            FarmWorld.WithSheep(world);
            FarmJobTests.ToLevel(world, 2);
            world.Reload();
            Assert.True(world.Run(() => triggers.IsTriggerDisposed("tutorial_farm_feeding_auto_zoom_to_animal"), 10f));
            Assert.Equal(BlockStatus.IN_PROGRESS, triggers.GetBlockStatus("tutorial_feed_animal"));

            // the tutorial gave the sheep its food: zoomed in, the player feeds it
            var sheep = world.View.GetAnimalByType(AnimalType.Sheep_White);
            var level = sheep.Controller.Info.Level;
            sheep.OnAnimalClicked();
            Assert.True(world.Run(() => triggers.IsTriggerDisposed("tutorial_farm_feeding_start"), 10f));
            var panel = UnityEngine.Object.FindObjectOfType<AnimalPanel>();
            var icon = panel.GetComponentInChildren<ValroNex.Interactions.SwipeInteractionIcon>();
            for (var i = 0; i < 10 && !triggers.IsTriggerDisposed("tutorial_farm_feeding_end"); i++)
            {
                icon.OnPointerClick(null);
                world.Run(() => false, 0.6f);
            }
            Assert.True(world.Run(() => triggers.GetBlockStatus("tutorial_feed_animal") == BlockStatus.FINISHED, 10f));
            Assert.Equal(level + 1, sheep.Controller.Info.Level);
            Assert.True(triggers.IsTriggerDisposed("tutorial_farm_feeding_show_arrow"));
            Assert.True(panel.transform.Find("UnlockButton/ButtonUnlockAnim").gameObject.activeSelf);
            world.Run(() => false, 3f); // the sheep's evolution plays
            panel.transform.Find("UnlockButton").GetComponent<Button>().OnPointerClick(null);
            Assert.True(world.Run(() => !sheep.IsZoomed, 5f));

            world.Restart();
            Assert.Equal(BlockStatus.FINISHED, world.Get<TriggerSystem>().GetBlockStatus("tutorial_feed_animal"));
            Assert.True(world.Get<TriggerSystem>().IsTriggerDisposed("tutorial_farm_feeding_show_arrow"));
        }

        [Fact]
        public void CombingBlockHidesTheWayOutUntilTheInteractionEnds()
        {
            var triggers = world.Get<TriggerSystem>();
            FarmWorld.WithSheep(world);
            triggers.ChangeBlockStatus("tutorial_feed_animal", BlockStatus.FINISHED);
            FarmJobTests.ToLevel(world, 3);
            world.Reload();
            var sheep = world.View.GetAnimalByType(AnimalType.Sheep_White);
            var wish = sheep.Controller.Wish;
            world.Get<ValroNex.Inventories.ResourceInventoryController>().Add(wish.Resource, wish.NeededForWish);

            sheep.OnAnimalClicked();
            var panel = UnityEngine.Object.FindObjectOfType<AnimalPanel>();
            var unlock = panel.transform.Find("UnlockButton").GetComponent<Image>();
            Assert.True(world.Run(() => triggers.GetBlockStatus("tutorial_comb_animal") == BlockStatus.IN_PROGRESS && !unlock.enabled, 5f));
            var icon = panel.GetComponentInChildren<ValroNex.Interactions.SwipeInteractionIcon>();
            for (var i = 0; i < ((ValroNex.Wishes.WishInteractor)wish).InteractionNumber; i++)
            {
                icon.OnPointerClick(null);
                world.Run(() => false, 0.6f);
            }

            Assert.True(world.Run(() => unlock.enabled, 10f));
            Assert.False(triggers.IsTriggerDisposed("tutorial_combing_start")); // rolled back for the next zoom
        }
    }
}
