/*
 * Teaches a four-cell match in two triggered steps on the match-3 field. The first trigger marks
 * the block in progress and shows an empty panel. After a 1.7 delay, the delayed action draws a
 * four-cell hint line and sets ProcessedPoints to the swap pair. It then shows an arrowed popup
 * with a click-or-drag zone and a Match4 spotlight, and disposes the first trigger. The second
 * trigger hides the panel and hint, empties ProcessedPoints and marks the block finished.
 */
using ValroNex.Match3;
using ValroNex.Match3.View;
using UnityEngine;
using ValroNex.Triggers;
using UnityDI;
using Discord;

namespace ValroNex.Tutorial
{
    public class Match4 : TutorialBlock
    {
        private const string Tutorial_0_0 = "tutorial_match4_0";
        private const string Tutorial_0_1 = "tutorial_match4_1";

        [Dependency]
        protected Reference<Match3InputController> inputController = null;

        [Dependency]
        protected Reference<ViewController> fieldViewController = null;

        private Match3InputController InputController { get { return inputController.Value; } }
        private ViewController FieldViewController { get { return fieldViewController.Value; } }

        protected override void InitImpl()
        {
            BlockId = "tutorial_match4";
            CheckIfActive(BlockId);
        }

        protected override void CheckTriggersImpl()
        {
            if (triggerSystem.IsTriggerReady(Tutorial_0_0))
            {
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

                tutorialPanel.CreateBuilder()
                    .SetMode(FarmTutorialPanel.Mode.Empty)
                    .SetCloseOnClick(false)
                    .Show();

                DoAfterDelay(1.7f, () =>
                {
                    tutorialPanel.Hide(false);

                    // Three cells share x 2 (at y 3, 4 and 6), and one sits at (1, 5). Swapping
                    // (1, 5) with (2, 5) fills the gap at y 5, which is why those two cells are
                    // the ProcessedPoints pair.
                    MatchLine line = new MatchLine();
                    line.Add(new Point(2, 3));
                    line.Add(new Point(2, 4));
                    line.Add(new Point(1, 5));
                    line.Add(new Point(2, 6));

                    FieldViewController.HideHint();
                    FieldViewController.ShowHintTutorial(line);

                    InputController.ProcessedPoints = new System.Collections.Generic.List<Point>()
                    {
                        new Point(1, 5),
                        new Point(2, 5)
                    };

                    Vector2 nextPos = new Vector2(gameSize.x / 2f, gameSize.y * 0.25f);
                    // The arrow and the zone both sit at (1.5, 5), between the pair, with an arrow
                    // angle of 0 where the chains block uses -90. The spotlight is centred lower,
                    // at (1.5, 4.5).
                    var screenPos = FieldViewController.FieldGrid.FieldToScreen(1.5f, 5f);
                    var pos = FieldViewController.FieldGrid.FieldToScreen(1.5f, 4.5f);
                    var posInteraction = FieldViewController.FieldGrid.FieldToScreen(1.5f, 5f);

                    // The spotlight is 4 by 2 cells with the Match4 shape, and the zone is 80 by
                    // 170.
                    tutorialPanel.CreateBuilder()
                        .SetMode(FarmTutorialPanel.Mode.Arrowed)
                        .SetupInteractionZone(TutorialInteractionZone.Mode.Click | TutorialInteractionZone.Mode.Drag, posInteraction)
                        .SetInteractionZoneSize(new Vector2(80f, 170f))
                        .SetupArrow(screenPos, 0, FarmTutorialPanel.ArrowType.Swap)
                        .SetText(Strings.Get(Tutorial_0_0))
                        .SetPopupPosition(nextPos)
                        .SetupFlashLight(pos, new Vector2(4f, 2f) * Tools.GetMatchCellSize(fieldViewController.Value.FieldGrid), 0, FlashLightType.Match4)
                        .Show();

                    // The trigger is disposed inside the delayed action, after the popup is shown.
                    triggerSystem.DisposeTrigger(Tutorial_0_0);
                });
            }

            if (triggerSystem.IsTriggerReady(Tutorial_0_1))
            {
                // Undoes the first step's popup, hint line and ProcessedPoints pair before marking
                // the block finished. ProcessedPoints becomes an empty list.
                tutorialPanel.Hide(false);
                FieldViewController.HideHintTutorial();
                InputController.ProcessedPoints = new System.Collections.Generic.List<Point>();

                triggerSystem.DisposeTrigger(Tutorial_0_1);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
            }
        }
    }
}
