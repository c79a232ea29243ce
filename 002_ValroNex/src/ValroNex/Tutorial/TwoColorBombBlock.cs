/*
 * Drives the two-color-bombs lesson through three numbered triggers, each checked on every pass
 * and disposed once handled. Trigger _0 marks the block in progress. Trigger _1 cancels any
 * selected booster, draws a hint over two cells, limits input to them and shows an arrowed swap
 * panel. Trigger _2 hides the panel, hint and point limit and marks the block finished. The panel
 * sets no close callback or close-on-interaction, so teardown waits for trigger _2.
 */
using Discord;
using ValroNex.Match3;
using ValroNex.Match3.UI;
using ValroNex.Match3.View;
using ValroNex.Match3.View.UI;
using ValroNex.Triggers;
using ValroNex.Utils;
using UnityDI;
using UnityEngine;

namespace ValroNex.Tutorial
{
    public class TwoColorBombBlock : TutorialBlock
    {
        private const int triggerCount = 3;

        /// <summary>
        /// Filled by InitTriggerNames, e.g. tutorial_match3_two_color_bombs_0 to _2; the index is
        /// the lesson stage.
        /// </summary>
        private readonly string[] triggerNames = new string[triggerCount];

        /// <summary>
        /// The only two cells accepted as input during the lesson; they also form the hint line.
        /// </summary>
        private readonly Point[] processPoints =
        {
            new Point(4, 3),
            new Point(4, 4)
        };

        /// <summary>
        /// Halfway between the processed points (4,3) and (4,4), so the arrow, zone and flashlight
        /// centre on the pair.
        /// </summary>
        private readonly Vector2 middlePoint = new Vector2(4, 3.5f);

        [Dependency]
        protected Reference<Match3InputController> inputController;
        [Dependency]
        protected Reference<ViewController> fieldViewController;
        [Dependency]
        protected Reference<Match3UIController> uiController;
        
        private Match3InputController InputController { get { return inputController.Value; } }
        private ViewController ViewController { get { return fieldViewController.Value; } }
        
        public TwoColorBombBlock()
        {
            
        }

        private void InitTriggerNames()
        {
            for (int index = 0; index < triggerCount; index++)
            {
                triggerNames[index] = $"{BlockId}_{index}";
            }
        }

        protected override void InitImpl()
        {
            BlockId = "tutorial_match3_two_color_bombs";
            CheckIfActive(BlockId);
            // Must follow the BlockId assignment, since every name is built from it.
            InitTriggerNames();
        }

        protected override void CheckTriggersImpl()
        {
            // The three checks are separate ifs, so several stages can run in one call when their
            // triggers are ready together.
            if (triggerSystem.IsTriggerReady(triggerNames[0]))
            {
                triggerSystem.DisposeTrigger(triggerNames[0]);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
            }
            if (triggerSystem.IsTriggerReady(triggerNames[1]))
            {
                ShowTutorial();
            }
            if (triggerSystem.IsTriggerReady(triggerNames[2]))
            {
                FinishTutorial();
            }
        }

        private void ShowTutorial()
        {
            // Clears any booster selection before the lesson takes input.
            uiController.Value.GetInterfacePanel().BoosterPanel.CancelSelected();
            MatchLine line = new MatchLine();
            line.Add(processPoints[0]);
            line.Add(processPoints[1]);
            ViewController.HideHint();
            ViewController.ShowHintTutorial(line);
            // The existing list is cleared and refilled in place; FinishTutorial clears the same
            // list.
            InputController.ProcessedPoints.Clear();
            InputController.ProcessedPoints.AddRange(processPoints);

            var textPopupPosition = new Vector2(gameSize.x / 2f, gameSize.y * 0.2f);
            var cellSize = Tools.GetMatchCellSize(ViewController.FieldGrid);
            // Zone and flashlight are 2.5 cells wide and 1.25 cells high.
            var abilitySwapSize = new Vector2(2.5f, 1.25f) * cellSize;

            var pos = ViewController.FieldGrid.FieldToScreen(middlePoint.x, middlePoint.y);

            // The arrow is rotated 90 degrees.
            tutorialPanel.CreateBuilder()
                .SetMode(FarmTutorialPanel.Mode.Arrowed)

                .SetupInteractionZone(
                    TutorialInteractionZone.Mode.Click | TutorialInteractionZone.Mode.Drag,
                    pos)
                .SetInteractionZoneSize(abilitySwapSize)

                .SetupArrow(pos, 90f, FarmTutorialPanel.ArrowType.Swap)

                .SetText(Strings.Get("tutorial_match3_two_color_bombs"))
                .SetPopupPosition(textPopupPosition)

                .SetupFlashLight(pos, abilitySwapSize)

                .Show();

            // Disposed after the panel is shown so the lesson is built once.
            triggerSystem.DisposeTrigger(triggerNames[1]);
        }

        private void FinishTutorial()
        {
            // The panel is hidden only while it is still showing.
            if (tutorialPanel.IsShowing)
            {
                tutorialPanel.Hide();
            }
            ViewController.HideHint();
            ViewController.HideHintTutorial();
            InputController.ProcessedPoints.Clear();
            triggerSystem.DisposeTrigger(triggerNames[2]);
            triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
        }
    }
}
