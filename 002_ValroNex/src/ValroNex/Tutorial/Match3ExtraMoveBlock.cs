/*
 * Shows a single closable popup that spotlights one point near the right of the match-3 field when
 * its trigger fires. The block goes in progress and schedules the popup with a 1.5 delay. It
 * disposes the trigger and finishes in the same call, before the popup appears.
 */
using ValroNex.Match3;
using ValroNex.Match3.View;
using ValroNex.Triggers;
using UnityDI;
using UnityEngine;
using Discord;

namespace ValroNex.Tutorial
{
    public class Match3ExtraMoveBlock : TutorialBlock
    {
        private const string Tutorial_Name = "tutorial_match3_extra_move_0";

        [Dependency]
        protected Reference<ViewController> fieldViewController = null;

        protected override void InitImpl()
        {
            BlockId = "tutorial_match3_extra_move";
            CheckIfActive(BlockId);
        }

        protected override void CheckTriggersImpl()
        {
            if (triggerSystem.IsTriggerReady(Tutorial_Name))
            {
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

                DoAfterDelay(1.5f, () =>
                {
                    var view = fieldViewController.Value;

                    // Field point (7.9, 4) is converted to screen space. The spotlight there is
                    // 1.2 cells square, and the popup sits at the screen centre.
                    var screenPos = view.FieldGrid.FieldToScreen(7.9f, 4f);
                    Vector3 pos = new Vector3(screenPos.x, screenPos.y);
                    Vector2 nextPos = new Vector2(gameSize.x / 2f, gameSize.y * 0.5f);
                    var cellSize = Tools.GetMatchCellSize(view.FieldGrid);

                    tutorialPanel.CreateBuilder()
                       .SetMode(FarmTutorialPanel.Mode.Simple)
                       .SetCloseOnClick(true)
                       .SetText(Strings.Get(Tutorial_Name))
                       .SetPopupPosition(nextPos)
                       .SetupFlashLight(pos, new Vector2(1.2f, 1.2f) * cellSize)
                       .Show();
                });

                triggerSystem.DisposeTrigger(Tutorial_Name);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
            }
        }
    }
}
