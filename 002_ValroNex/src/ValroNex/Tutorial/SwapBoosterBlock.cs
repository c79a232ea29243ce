/*
 * Walks the player through the swap booster in three chained panels once its trigger is ready. The
 * block is marked in progress immediately. After a 2.5 second delay, the first panel circles the
 * second booster slot. Each panel closes only on a click in its zone, and its close callback
 * builds the next panel. The next two panels point at board positions from the field grid, with
 * flashlights sized from the cell size. Finish runs from the third panel's close and disposes the
 * trigger and marks the block finished. The steps' texts come from localized strings keyed _0, _1
 * and _2.
 */
using Discord;
using ValroNex.Match3.UI;
using ValroNex.Triggers;
using ValroNex.Utils;
using UnityDI;
using UnityEngine;
using ValroNex.Match3.View;
using UnityEngine.UI;
using Component = UnityEngine.Component;
using Tools = ValroNex.Utils.Tools;

namespace ValroNex.Tutorial
{
    public class SwapBoosterBlock : TutorialBlock
    {
        /// <summary>
        /// Trigger name, also used as the string key for the first panel's text.
        /// </summary>
        private const string Tutorial_Shovel_0 = "tutorial_match3_booster_swap_0";

        [Dependency]
        protected Reference<ViewController> fieldViewController;

        public SwapBoosterBlock()
        {
        }

        protected override void InitImpl()
        {
            BlockId = "tutorial_match3_booster_swap";
            CheckIfActive(BlockId);
        }

        protected override void CheckTriggersImpl()
        {
            if (triggerSystem.IsTriggerReady(Tutorial_Shovel_0))
            {
                // Marks the block in progress before the delay; the trigger itself is disposed
                // only in Finish.
                Start();
                
                DoAfterDelay(2.5f, () =>
                {
                    // show tutorial panel
                    var boosters = FindObjectOfType<Boosters>();
                    // The slot is looked up by key in the TutorialObjectContainer on the Boosters
                    // object.
                    var swap = boosters.GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("booster_slot_2");

                    // Slot converted from world to screen space and moved 6 pixels down; this one
                    // point drives the click zone, the circular flashlight and the static hand.
                    var swapPos = (Vector2) Camera.main.WorldToScreenPoint(swap.position) + new Vector2(0, -6f);
                    // Popup centred horizontally at half the screen height; later steps lower it
                    // to 40% and 60%.
                    var popupPos = new Vector2(gameSize.x / 2, gameSize.y * 0.5f);

                    var handAnimation1 = new Vector2[] {swapPos, swapPos};
                    // Cell size in screen units; the board steps use square flashlights of 1.2
                    // cells.
                    var screenCellSize = Tools.GetMatchCellSize(fieldViewController.Value.FieldGrid);

                    tutorialPanel.CreateBuilder()
                        .SetMode(FarmTutorialPanel.Mode.Arrowed)
                        .SetCloseOnInteraction(true)
                        .SetCloseOnClick(false)

                        .SetupInteractionZone(TutorialInteractionZone.Mode.Click, swapPos, swap.gameObject)
                        .SetupFlashLight(swapPos, swap.rect.size * 2, 0f, FlashLightType.Circle)

                        .SetText(Strings.Get(Tutorial_Shovel_0))
                        .SetPopupPosition(popupPos)
                        .SetHandAnimation(handAnimation1)
                        .SetOnClose(() =>
                        {
                            // Board position for the second step, also the hand's two identical
                            // frames.
                            var swapPos2 = fieldViewController.Value.FieldGrid.FieldToScreen(7.9f, 4);
                            var handAnimation2 = new Vector2[] {swapPos2, swapPos2};
                            var popupPos2 = new Vector2(gameSize.x / 2, gameSize.y * 0.4f);
                            // Copy with z set to 0 for the zone and flashlight.
                            var swapStonePos = new Vector3(swapPos2.x, swapPos2.y);
                            
                            tutorialPanel.CreateBuilder()
                                .SetMode(FarmTutorialPanel.Mode.Arrowed)
                                .SetCloseOnInteraction(true)
                                .SetCloseOnClick(false)

                                .SetupInteractionZone(TutorialInteractionZone.Mode.Click, swapStonePos)
                                .SetupFlashLight(swapStonePos, new Vector2(1.2f, 1.2f) * screenCellSize)

                                .SetText(Strings.Get("tutorial_match3_booster_swap_1"))
                                .SetPopupPosition(popupPos2)
                                .SetHandAnimation(handAnimation2)
                                .SetOnClose(() =>
                                {
                                    // Third step points at field position (4, 4) and closes into
                                    // Finish.
                                    var p = fieldViewController.Value.FieldGrid.FieldToScreen(4, 4);
                                    var handAnimation3 = new Vector2[] {p, p};
                                    var textPopupPosition = new Vector2(gameSize.x / 2, gameSize.y * .6f);
                                    var pointer = new Vector3(p.x, p.y);
                                    tutorialPanel.CreateBuilder()
                                        .SetMode(FarmTutorialPanel.Mode.Arrowed)
                                        .SetCloseOnInteraction(true)
                                        .SetCloseOnClick(false)
                                
                                        .SetupInteractionZone(TutorialInteractionZone.Mode.Click, pointer)
                                        .SetupFlashLight(pointer, new Vector2(1.2f, 1.2f) * screenCellSize)
                                
                                        .SetText(Strings.Get("tutorial_match3_booster_swap_2"))
                                        .SetPopupPosition(textPopupPosition)
                                        .SetHandAnimation(handAnimation3)
                                        .SetOnClose(Finish)
                                    .Show();
                                })
                                .Show();
                        })
                        .Show();
                });
            }
        }

        private void Start()
        {
            triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
        }

        /// <summary>
        /// Reached only after the third panel closes, so all three clicks have happened.
        /// </summary>
        private void Finish()
        {
            // compliting
            triggerSystem.DisposeTrigger(Tutorial_Shovel_0);
            triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
        }
    }
}
