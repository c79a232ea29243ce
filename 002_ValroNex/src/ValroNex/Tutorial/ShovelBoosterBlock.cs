/*
 * Runs a one-time shovel booster lesson once its trigger is ready. After a 1.5 second delay, the
 * first panel circles the first booster slot with a flashlight and a tapping hand. When the player
 * clicks that slot, its close callback opens a second step. In that step the hand taps a fixed
 * board point and a click anywhere closes it. The block is marked finished and the trigger
 * disposed in the same delayed callback, right after the first panel is shown, so completion does
 * not wait for either click.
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
    public class ShovelBoosterBlock : TutorialBlock
    {
        /// <summary>
        /// Trigger polled in CheckTriggersImpl and disposed at the end of the delayed callback.
        /// </summary>
        private const string Tutorial_0 = "tutorial_match3_shovel_0";

        [Dependency]
        protected Reference<ViewController> fieldViewController;

        public ShovelBoosterBlock()
        {
            
        }

        protected override void InitImpl()
        {
            BlockId = "tutorial_match3_shovel";
            CheckIfActive(BlockId);
        }

        protected override void CheckTriggersImpl()
        {
            if (triggerSystem.IsTriggerReady(Tutorial_0))
            {
                // The status moves to in progress at once, while the panel waits for the delay
                // below.
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
                
                DoAfterDelay(1.5f, () =>
                {
                    // show tutorial panel
                    var boosters = FindObjectOfType<Boosters>();
                    // The slot is looked up by key in the TutorialObjectContainer on the Boosters
                    // object found in the scene.
                    var shovel = boosters.GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("booster_slot_1");
                    
                    // Slot position converted from world to screen space and moved 6 pixels down;
                    // the click zone, flashlight and hand all use this point.
                    var shovelPos = (Vector2) Camera.main.WorldToScreenPoint(shovel.position) + new Vector2(0, -6f);
                    var mainShovelPos = fieldViewController.Value.FieldGrid.FieldToScreen(5, 3.5f);

                    // Both hand frames are the same point, so the hand taps in place instead of
                    // travelling.
                    var handAnimation1 = new Vector2[] {shovelPos, shovelPos};
                    var handAnimation2 = new Vector2[] {mainShovelPos, mainShovelPos};
                    
                    tutorialPanel.CreateBuilder()
                        .SetMode(FarmTutorialPanel.Mode.Empty)
                        .SetCloseOnInteraction(true)
                        .SetCloseOnClick(false)
        
                        .SetupInteractionZone(TutorialInteractionZone.Mode.Click, shovelPos, shovel.gameObject)
                        .SetupFlashLight(shovelPos, shovel.rect.size * 2, 0f, FlashLightType.Circle)
        
                        .SetHandAnimation(handAnimation1)
                        .SetOnClose(() =>
                        {
                            // Second step: the interaction zone is as large as the game area and
                            // centred on its middle, so any click closes it.
                            tutorialPanel.CreateBuilder()
                                .SetMode(FarmTutorialPanel.Mode.Empty)
                                .SetCloseOnInteraction(true)
                                .SetInteractionZoneSize(gameSize)
        
                                .SetupInteractionZone(TutorialInteractionZone.Mode.Click, gameSize / 2f)
                                .SetHandAnimation(handAnimation2)
                                .SetCloseOnClick(true)
        
                                .Show();
                        })
                        .Show();
                
                    // compliting
                    triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
                    triggerSystem.DisposeTrigger(Tutorial_0);
                });
            }
        }
    }
}
