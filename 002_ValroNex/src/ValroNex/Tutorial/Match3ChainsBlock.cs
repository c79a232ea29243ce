/*
 * Runs a two-step chain-match tutorial on the match-3 field, driven by triggers checked in
 * CheckTriggersImpl. When the first trigger is ready, the block marks itself in progress and shows
 * an empty panel. After a 1.7 delay it draws a three-cell hint line, sets ProcessedPoints to the
 * two cells of the swap, and shows an arrowed popup with a click-or-drag zone over that swap. When
 * the second trigger is ready, the block hides the panel and hint, sets SwapDenied to false,
 * empties ProcessedPoints and marks itself finished.
 */
using ValroNex.Match3;
using ValroNex.Match3.View;
using ValroNex.Triggers;
using UnityDI;
using UnityEngine;
using Discord;

namespace ValroNex.Tutorial
{
    public class Match3ChainsBlock : TutorialBlock
    {
        private const string Tutorial_Chains_0 = "tutorial_match3_chains_0";
        private const string Tutorial_Chains_1 = "tutorial_match3_chains_1";

        [Dependency]
        protected Reference<Match3InputController> inputController = null;

        [Dependency]
        protected Reference<ViewController> fieldViewController = null;

        protected override void InitImpl()
        {
            // BlockId must be set before CheckIfActive, which is passed that id.
            BlockId = "tutorial_match3_chains";
            CheckIfActive(BlockId);
        }

        protected override void CheckTriggersImpl()
        {
            if (triggerSystem.IsTriggerReady(Tutorial_Chains_0))
            {
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

                tutorialPanel.CreateBuilder()
                    .SetMode(FarmTutorialPanel.Mode.Empty)
                    .SetCloseOnClick(false)
                    .Show();

                // The empty panel covers the delay. The first trigger is disposed further down in
                // this same call, not inside the delayed action, so it is gone before the popup
                // appears.
                DoAfterDelay(1.7f, () =>
                {
                    tutorialPanel.Hide(false);

                    // The middle cell has y 5 and the outer two have y 4. The ProcessedPoints pair
                    // below, (3, 4) and (3, 5), is the swap that would put all three at y 4.
                    MatchLine line = new MatchLine();
                    line.Add(new Point(2, 4));
                    line.Add(new Point(3, 5));
                    line.Add(new Point(4, 4));

                    fieldViewController.Value.HideHint();
                    fieldViewController.Value.ShowHintTutorial(line);

                    inputController.Value.ProcessedPoints = new System.Collections.Generic.List<Point>()
                    {
                        new Point(3, 4),
                        new Point(3, 5)
                    };

                    // The popup sits at the horizontal centre, at 25% of game height.
                    Vector2 nextPos = new Vector2(gameSize.x / 2f, gameSize.y * 0.25f);
                    var screenPos = fieldViewController.Value.FieldGrid.FieldToScreen(3f, 4.5f);
                    var pos = fieldViewController.Value.FieldGrid.FieldToScreen(3f, 4.5f);
                    // The arrow sits halfway between the pair at (3, 4.5), while the interaction
                    // zone is centred on cell (3, 5).
                    var posInteraction = fieldViewController.Value.FieldGrid.FieldToScreen(3f, 5f);

                    // The spotlight is 2 by 3 cells, centred on (3, 4.5).
                    var cellSize = Tools.GetMatchCellSize(fieldViewController.Value.FieldGrid);
                    tutorialPanel.CreateBuilder()
                        .SetMode(FarmTutorialPanel.Mode.Arrowed)
                        .SetupInteractionZone(TutorialInteractionZone.Mode.Click | TutorialInteractionZone.Mode.Drag, posInteraction)
                        .SetInteractionZoneSize(new Vector2(170f, 80f))
                        .SetupArrow(screenPos, -90, FarmTutorialPanel.ArrowType.Swap)
                        .SetText(Strings.Get(Tutorial_Chains_0))
                        .SetPopupPosition(nextPos)
                        .SetupFlashLight(pos, new Vector2(2f, 3f) * cellSize)
                        .Show();
                });

                triggerSystem.DisposeTrigger(Tutorial_Chains_0);
            }

            if (triggerSystem.IsTriggerReady(Tutorial_Chains_1))
            {
                tutorialPanel.Hide(false);
                // Undoes everything the first step set up: the hint line, swap denial and the
                // ProcessedPoints pair. ProcessedPoints is reset to an empty list, not null.
                fieldViewController.Value.HideHintTutorial();
                fieldViewController.Value.SwapDenied = false;
                inputController.Value.ProcessedPoints = new System.Collections.Generic.List<Point>();

                triggerSystem.DisposeTrigger(Tutorial_Chains_1);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
            }
        }
    }
}
