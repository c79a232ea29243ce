/*
 * Runs the buy-an-animal tutorial as a chain of trigger-driven steps: each pass of
 * CheckTriggersImpl tests five named triggers in order and handles every one that is ready,
 * usually disposing a trigger once its step is shown. The start step blocks the screen, locks the
 * bank, hides the Match3 and shop buttons and queues a TutorialBlockEvent that reads
 * IsBlockFinished. Later steps open the shop with the camera centred, point a hand at the first
 * item's buy button, wait, arrow the player to the Match3 button, and finally point at the level
 * window's play button and mark the block finished. The playerClicked flag links the waiting step
 * to the Match3 step.
 */
using System;
using Discord;
using ValroNex.Farm;
using ValroNex.Farm.Camera;
using ValroNex.Farm.Info;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Farm.Shop;
using ValroNex.Farm.UI;
using ValroNex.Match3;
using ValroNex.Triggers;
using ValroNex.UI.AttentionCatching;
using UnityDI;
using UnityEngine;

namespace ValroNex.Tutorial
{
    public class SheepBuyBlock : TutorialBlock
    {
        /// <summary>
        /// Trigger names for the steps; the checks below are separate ifs, not else-ifs, so two
        /// ready triggers are both handled in the same pass.
        /// </summary>
        private const string Tutorial_SheepBuy_Start = "tutorial_buy_animal_start";
        private const string Tutorial_SheepBuy_0 = "tutorial_buy_animal_0";
        private const string Tutorial_SheepBuy_0_Complete = "tutorial_buy_animal_0_complete";
        private const string Tutorial_SheepBuy_1 = "tutorial_buy_animal_1";
        private const string Tutorial_SheepBuy_2 = "tutorial_buy_animal_2";

        private const string Tutorial_Level_Selected = "tutorial_farm_level_selected";

        private RectTransform shopButtonTransform;

        /// <summary>
        /// Filled inside the camera callback of step 0 from the shop panel's tutorial object
        /// container, so it stays null until that callback has run.
        /// </summary>
        private ListView animalShopListView;

        [Dependency]
        private Reference<FarmViewAnimalsInfo> farmViewAnimals;

        [Dependency]
        private Reference<FarmPanel> farmPanel;
        
        [Dependency]
        private Reference<CameraController> cameraController;

        [Dependency]
        private Reference<ShopPanel> shopPanel;

        [Dependency]
        private NotifiedAnimalsHandler notifiedAnimalsHandler;

        [Dependency]
        private Reference<FarmViewEventQueue> eventQueue;

        /// <summary>
        /// Cleared when the waiting step (trigger 1) starts and set when the Match3 step (trigger
        /// 2) runs; the 2-second callback of the waiting step reads it so it does not draw its
        /// closable panel over the Match3 prompt.
        /// </summary>
        private bool playerClicked;

        public SheepBuyBlock()
            : base()
        {
        }

        protected override void InitImpl()
        {
            // Fills the [Dependency] fields above; it has to run before CheckTriggersImpl reads
            // farmPanel, shopPanel, eventQueue and the rest.
            Core.BuildUp(this);
            this.BlockId = "tutorial_buy_animal";

            this.CheckIfActive(this.BlockId);
        }

        /// <summary>
        /// Shows an empty-mode panel that closes neither on click nor on interaction, so it stays
        /// up until something hides it or replaces it.
        /// </summary>
        private void ShowEmptyBuilder()
        {
            tutorialPanel.CreateBuilder().SetMode(FarmTutorialPanel.Mode.Empty).SetCloseOnClick(false).SetCloseOnInteraction(false).Show();
        }

        protected override void CheckTriggersImpl()
        {
            if (this.triggerSystem.IsTriggerReady(Tutorial_SheepBuy_Start))
            {
                this.ShowEmptyBuilder();
                this.farmPanel.Value.SetBankLocked(true);
                // Disposing the start trigger at once keeps this step from repeating on the next
                // pass.
                this.triggerSystem.DisposeTrigger(Tutorial_SheepBuy_Start);
                // The event gets a lambda, not a value, so it reads IsBlockFinished whenever it is
                // evaluated rather than its value at this moment.
                this.eventQueue.Value.AddEvent(new TutorialBlockEvent(11,
                    () => this.IsBlockFinished));

                farmPanel.Value.Match3ButtonElement.Hide(false);
                farmPanel.Value.ShopButtonElement.Hide(false);
            }
            if (this.triggerSystem.IsTriggerReady(Tutorial_SheepBuy_0))
            {
                this.triggerSystem.DisposeTrigger(Tutorial_SheepBuy_0);
                // Marks the block in progress before the shop is shown.
                this.triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

                this.tutorialPanel.Hide(false);
                this.ShowEmptyBuilder();

                // After a 0.1 s delay the shop opens and the camera centres; all screen positions
                // are measured only in the camera's completion callback, once the view has stopped
                // moving.
                DoAfterDelay(0.1f, () =>
                {
                    this.shopPanel.Value.Show();
                    this.notifiedAnimalsHandler.NotifyAboutAnimal(AnimalType.Sheep_White);
                    this.cameraController.Value.CenterCamera(new Vector3(25, 0, 25), () =>
                    {
                        this.tutorialPanel.Hide(true);

                        this.animalShopListView = this.shopPanel.Value.GetComponent<TutorialObjectContainer>()
                            .GetObject<ListView>("shop_list_view");

                        // Clears the shop panel's ReshowBottomButtons flag, matching the Match3
                        // and shop buttons being hidden at the start step.
                        this.shopPanel.Value.ReshowBottomButtons = false;

                        var textPopupPosition = new Vector2(this.gameSize.x / 2.0f, this.gameSize.y * 0.5f);

                        // Takes the buy button from the first view in the shop list, so the hand
                        // lands on whichever item sits at index 0.
                        var buyButton = this.animalShopListView.Views[0].GetComponent<TutorialObjectContainer>()
                            .GetObject<RectTransform>("buy_button");

                        var buyBtnPosition = (Vector2)this.mainCamera.WorldToScreenPoint(buyButton.transform.position);
                        // Shifts the finger up by a quarter of the button height: a buy button at
                        // screen (300, 200) with height 80 gives (300, 220).
                        var handFingerPosition = (Vector2) (this.mainCamera.WorldToScreenPoint(buyButton.transform.position) + new Vector3(0,buyButton.rect.height / 4f));

                        this.tutorialPanel.CreateBuilder().SetMode(FarmTutorialPanel.Mode.Simple)
                            .SetupInteractionZone(TutorialInteractionZone.Mode.Click, buyBtnPosition, buyButton.gameObject)
                            .SetPopupPosition(textPopupPosition).SetCloseOnClick(false)
                            .SetCloseOnInteraction(true)
                            .SetText(Strings.Get("farm_tutorial_animal_buy_1"))
                            .SetHandAnimation(new Vector2[] {handFingerPosition, handFingerPosition}).SetUnlockRaycastsImmediate(true)
                            .SetDisableInputCooldown(0.25f)
                            .SetOnClose(() =>
                            {
                                // Closing this prompt, which happens on interaction with the buy
                                // button, disposes the _0_Complete trigger here rather than in its
                                // own check.
                                this.triggerSystem.DisposeTrigger(Tutorial_SheepBuy_0_Complete);
                            }).Show();
                    });
                });
            }

            if (this.triggerSystem.IsTriggerReady(Tutorial_SheepBuy_1))
            {
                triggerSystem.DisposeTrigger(Tutorial_SheepBuy_1);

                // Reset so that a Match3 step left over from an earlier run cannot suppress this
                // step's 2-second fallback.
                this.playerClicked = false;

                // Builds an empty blocking panel; canClick decides whether a tap may close it.
                Action<bool> showPanel = canClick =>
                {
                    this.tutorialPanel.CreateBuilder().SetMode(FarmTutorialPanel.Mode.Empty)
                        .SetCloseOnClick(canClick).SetCloseOnInteraction(false).Show();
                };

                showPanel(false);

                // If trigger 2 has not run within 2 s, the non-closable panel is swapped for one
                // the player can tap away.
                DoAfterDelay(2f, () =>
                {
                    if (!this.playerClicked)
                    {
                        this.tutorialPanel.Hide(true);
                        showPanel(true);
                    }
                });
            }

            if (this.triggerSystem.IsTriggerReady(Tutorial_SheepBuy_2))
            {
                this.tutorialPanel.Hide(true);
                this.playerClicked = true;

                var sheepGraphics = this.farmViewAnimals.Value.GetAnimalByType(AnimalType.Sheep_White);
                // Hides the selection indicator on the white sheep looked up in the farm view.
                sheepGraphics.AnimalIndicator.SelectionIndicator.Hide();

                this.farmPanel.Value.Match3ButtonElement.Show(false);

                var farmTutorialPanelBuilder = this.tutorialPanel.CreateBuilder();
                var match3Btn = this.farmPanel.Value.GetComponent<TutorialObjectContainer>()
                    .GetObject<RectTransform>("match_3_btn");

                match3Btn.GetComponent<Match3ButtonAttention>().PlayTutorialAnim();

                var match3ButtonPosition = this.mainCamera.WorldToScreenPoint(match3Btn.transform.position);
                // Offsets the arrow left by a quarter of the width and up by a quarter of the
                // height: a 100×100 button at (500, 200) gives (475, 225).
                var arrowPosition = match3ButtonPosition - new Vector3(match3Btn.rect.width * 0.25f, -match3Btn.rect.height * 0.25f);

                var textPopupPosition = new Vector2(this.gameSize.x * 0.5f, this.gameSize.y * 0.35f);

                // Tap-to-continue is off and close-on-click is false, so the prompt waits for a
                // click inside the Match3 button's interaction zone.
                farmTutorialPanelBuilder.SetMode(FarmTutorialPanel.Mode.Arrowed).SetPopupPosition(textPopupPosition)
                    .SetText(Strings.Get("farm_tutorial_animal_buy_2")).SetCloseOnClick(false)
                    .SetupArrow(arrowPosition, -45f, FarmTutorialPanel.ArrowType.Simple)
                    .SetupInteractionZone(TutorialInteractionZone.Mode.Click, match3ButtonPosition,
                        match3Btn.gameObject).SetTapToContinue(false, 0f).Show();

                match3Btn.GetComponent<PlayMatch3Button>().ForceAllowAttention = true;


                // Disposed after the prompt is built, so this step runs once.
                triggerSystem.DisposeTrigger(Tutorial_SheepBuy_2);
            }

            if (this.triggerSystem.IsTriggerReady(Tutorial_Level_Selected))
            {
                // Looks up the open level window by type and uses its tutorial object container
                // for the exit and play buttons.
                var match3LevelWindow = FindObjectOfType<Match3LevelWindow>();
                var objectContainer = match3LevelWindow.GetComponent<TutorialObjectContainer>();

                var exitButton = objectContainer.GetObject<RectTransform>("exit_button");
                // Deactivates the exit button so the only way onward is the play button.
                exitButton.gameObject.SetActive(false);

                tutorialPanel.Hide(false);
                DoAfterDelay(0.5f, () =>
                {
                    var playButton = objectContainer.GetObject<RectTransform>("play_button");

                    var buttonCenter = (Vector2) UnityEngine.Camera.main.WorldToScreenPoint(playButton.transform.position);
                    var handPosition = buttonCenter;

                    // The arrow tip moves a third of the button's width left and a third of its
                    // height down from its centre, while the click zone stays on the centre with
                    // the button's full size.
                    buttonCenter += new Vector2(-playButton.rect.width / 3, -playButton.rect.height / 3);

                    var builder = tutorialPanel.CreateBuilder().SetMode(FarmTutorialPanel.Mode.ArrowOnly)
                        .SetText(Strings.Get("let_s_go"))
                        .SetPopupPosition(gameSize / 2f)
                        .SetupArrow(buttonCenter, 35f, FarmTutorialPanel.ArrowType.Simple)
                        .SetupInteractionZone(TutorialInteractionZone.Mode.Click, handPosition)
                        .SetInteractionZoneSize(new Vector2(playButton.rect.width, playButton.rect.height))
                        .SetCloseOnInteraction(true).SetCloseOnClick(false)
                        .SetShowAfterWrongClick(true);

                    builder.Show();
                });

                // Both the trigger disposal and the FINISHED status happen now, before the 0.5 s
                // callback shows the play-button prompt.
                triggerSystem.DisposeTrigger(Tutorial_Level_Selected);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
            }
        }

    }
}
