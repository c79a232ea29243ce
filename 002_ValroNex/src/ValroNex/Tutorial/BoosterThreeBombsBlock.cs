/*
 * Shows a one-time hint for the passive AOE bombs booster slot in the match-3 level window. It
 * needs the player to own at least one such booster and the trigger to be ready. An empty panel is
 * shown first. After 0.1 s it is replaced by a popup with a circular flashlight and a click zone
 * over booster_slot_2. The trigger is disposed and the block finished as soon as that popup is
 * shown.
 */
using ValroNex.Match3;
using ValroNex.Match3.Boosters;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Triggers;
using UnityDI;
using UnityEngine;
using UnityObject = UnityEngine.Object;

namespace ValroNex.Tutorial
{
    public class BoosterThreeBombsBlock : TutorialBlock
    {
        private const string Tutorial_0 = "tutorial_booster_three_bombs_0";

        [Dependency]
        protected BoosterInventary boosterInventary;

        protected override void InitImpl()
        {
            BlockId = "tutorial_booster_three_bombs";
            CheckIfActive(BlockId);
        }

        protected override void CheckTriggersImpl()
        {
            // The count check comes first, so with zero boosters the trigger is left untouched and
            // is checked again on the next pass.
            if (boosterInventary.GetBoosterCount(BoosterType.PassiveAOEBombs) == 0) return;
            if (triggerSystem.IsTriggerReady(Tutorial_0))
            {
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
                var builder = tutorialPanel.CreateBuilder();
                // An empty panel with close-on-click off stays up through the 0.1 s wait before
                // the real popup.
                builder.SetMode(FarmTutorialPanel.Mode.Empty)
                    .SetCloseOnClick(false)
                    .Show();
                DoAfterDelay(0.1f, () => {
                    tutorialPanel.Hide(false);
                    var w = UnityObject.FindObjectOfType<Match3LevelWindow>();
                    var b = w.GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("booster_slot_2");
                    var centerPopupPosition = new Vector2(gameSize.x * 0.5f, gameSize.y * 0.6f);
                    // The slot's world position is projected to screen space; that point becomes
                    // the click zone and the centre of the flashlight.
                    var interactionZonePosition = (Vector2)mainCamera.WorldToScreenPoint(b.position);
                    var builder2 = tutorialPanel.CreateBuilder();
                    builder2.SetMode(FarmTutorialPanel.Mode.Simple)
                        .SetupInteractionZone(TutorialInteractionZone.Mode.Click, 
                        interactionZonePosition, b.gameObject)
                        .SetCloseOnClick(false)
                        .SetCloseOnInteraction(true)
                        .SetText(Strings.Get(Tutorial_0))
                        .SetPopupPosition(centerPopupPosition)
                        .SetupFlashLight(interactionZonePosition, b.rect.size * 2, 0, FlashLightType.Circle)
                        .Show();
                    // The trigger is disposed and the block finished right after Show, not when
                    // the player taps the slot.
                    triggerSystem.DisposeTrigger(Tutorial_0, false);
                    triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
                });
            }
        }
    }
}
