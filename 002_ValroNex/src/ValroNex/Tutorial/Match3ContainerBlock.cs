/*
 * Shows a one-step tutorial that spotlights a container cell on the match-3 field. When its
 * trigger is ready, the block marks itself in progress and schedules the popup with DoAfterDelay.
 * It then disposes the trigger and marks itself finished in the same call, so the status is
 * already finished when the delayed popup is built. The popup closes on click, and no second
 * trigger follows.
 */
using System;
using ValroNex.Match3;
using ValroNex.Match3.View;
using ValroNex.Triggers;
using UnityDI;
using UnityEngine;
using Discord;

namespace ValroNex.Tutorial
{
    public class Match3ContainerBlock : TutorialBlock
    {
        private const string Tutorial_Shovel_0 = "tutorial_match3_container_0";

        [Dependency]
        private Reference<ViewController> fieldViewController = null;

        [Dependency]
        private IMatch3Controller match3Controller = null;

        protected override void InitImpl()
        {
            BlockId = "tutorial_match3_container";
            CheckIfActive(BlockId);
        }

        protected override void CheckTriggersImpl()
        {
            if (triggerSystem.IsTriggerReady(Tutorial_Shovel_0))
            {
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
                DoAfterDelay(2.5f, () =>
                {
                    // The container column depends on the started level: 2 on Default levels, 5 on
                    // every other type. The row is 7 either way, so a non-default level spotlights
                    // field point (5, 7).
                    int containerX = match3Controller.StartedLevel.Type == LevelType.Default ? 2 : 5;
                    var screenPos = fieldViewController.Value.FieldGrid.FieldToScreen(containerX, 7f);
                    Vector2 nextPos = new Vector2(gameSize.x / 2f, gameSize.y * 0.3f);
                    Vector3 pos = new Vector3(screenPos.x, screenPos.y);
                    float cellSize = Tools.GetMatchCellSize(fieldViewController.Value.FieldGrid);
                    // The spotlight is square, 1.5 cells per side, and the popup sits at 30% of
                    // game height.
                    Vector2 cellSizeV = Vector2.one * 1.5f * cellSize;
                    tutorialPanel.CreateBuilder()
                        .SetMode(FarmTutorialPanel.Mode.Arrowed)
                        .SetCloseOnClick(true)
                        .SetupFlashLight(pos, cellSizeV)
                        .SetText(Strings.Get(Tutorial_Shovel_0))
                        .SetPopupPosition(nextPos)
                        .Show();
                });

                triggerSystem.DisposeTrigger(Tutorial_Shovel_0);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
            }
        }
    }
}
