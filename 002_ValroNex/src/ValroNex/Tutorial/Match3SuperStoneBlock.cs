/*
 * Teaches the super stone in two triggered steps, with content chosen by the started level type.
 * The first trigger marks the block in progress and shows an empty panel. After a 2 delay, the
 * delayed action hides that panel, runs ShowDefaultTutorial or ShowSnowAdventureTutorial, and only
 * then disposes the first trigger. The default path draws a hint line and sets ProcessedPoints to
 * the swap pair. The second trigger clears both, hides the panel and marks the block finished. The
 * snow path shows only a closable spotlight.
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
    public class Match3SuperStoneBlock : TutorialBlock
    {
        private const string Tutorial_0_0 = "tutorial_match3_super_stone_0";
        private const string Tutorial_0_1 = "tutorial_match3_super_stone_1";

        [Dependency]
        private Reference<Match3InputController> inputController = null;

        [Dependency]
        private Reference<ViewController> fieldViewController = null;

        [Dependency]
        private IMatch3Controller match3Controller = null;

        /// <summary>
        /// These properties are shorthand for the injected references' current values.
        /// </summary>
        private Match3InputController InputController { get { return inputController.Value; } }
        private ViewController FieldViewController { get { return fieldViewController.Value; } }

        protected override void InitImpl()
        {
            BlockId = "tutorial_match3_super_stone";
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

                DoAfterDelay(2f, () =>
                {
                    tutorialPanel.Hide();
                    // Any level type other than Default or SnowAdventureEvent throws inside the
                    // delayed action. In that case the DisposeTrigger call after the switch is not
                    // reached.
                    switch (match3Controller.StartedLevel.Type)
                    {
                        case LevelType.Default:
                            ShowDefaultTutorial();
                            break;

                        case LevelType.SnowAdventureEvent:
                            ShowSnowAdventureTutorial();
                            break;

                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    // Disposal happens inside the delayed action, after the chosen popup is shown.
                    triggerSystem.DisposeTrigger(Tutorial_0_0);
                });
            }

            if (triggerSystem.IsTriggerReady(Tutorial_0_1))
            {
                // Clears what ShowDefaultTutorial set up: the popup, the hint line and the
                // ProcessedPoints pair. ProcessedPoints is reset to an empty list rather than
                // null.
                tutorialPanel.Hide(false);
                FieldViewController.HideHintTutorial();
                InputController.ProcessedPoints = new System.Collections.Generic.List<Point>();

                triggerSystem.DisposeTrigger(Tutorial_0_1);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
            }
        }

        /// <summary>
        /// Uses the same three-cell line and swap pair as the chains tutorial. (3, 5) is the
        /// off-row cell, and (3, 4) with (3, 5) is the swap that would line the three up at y 4.
        /// </summary>
        private void ShowDefaultTutorial()
        {
            var line = new MatchLine();
            line.Add(new Point(2, 4));
            line.Add(new Point(3, 5));
            line.Add(new Point(4, 4));

            FieldViewController.HideHint();
            FieldViewController.ShowHintTutorial(line);

            InputController.ProcessedPoints = new System.Collections.Generic.List<Point>()
            {
                new Point(3, 4),
                new Point(3, 5)
            };

            var nextPos = new Vector2(gameSize.x / 2f, gameSize.y * 0.2f);
            // The arrow and the interaction zone both sit at field (3, 4.5), between the swap
            // pair. The spotlight is centred half a cell to the right, at (3.5, 4.5).
            var screenPos = (Vector2)FieldViewController.FieldGrid.FieldToScreen(3f, 4.5f);
            var pos = (Vector2)FieldViewController.FieldGrid.FieldToScreen(3.5f, 4.5f);
            var cellSize = Tools.GetMatchCellSize(fieldViewController.Value.FieldGrid);

            // The zone is 80 by 170, taller than wide. The spotlight is 2 by 4 cells with the
            // Match4Ver shape.
            tutorialPanel.CreateBuilder()
                .SetMode(FarmTutorialPanel.Mode.Arrowed)
                .SetupInteractionZone(TutorialInteractionZone.Mode.Click | TutorialInteractionZone.Mode.Drag, screenPos)
                .SetInteractionZoneSize(new Vector2(80f, 170f))
                .SetupArrow(screenPos, -90, FarmTutorialPanel.ArrowType.Swap)
                .SetText(Strings.Get(Tutorial_0_0))
                .SetPopupPosition(nextPos)
                .SetupFlashLight(pos, new Vector2(2f, 4f) * cellSize, 0, FlashLightType.Match4Ver)
                .Show();
        }

        /// <summary>
        /// Sets no hint line and no ProcessedPoints, and shows a popup that closes on click.
        /// </summary>
        private void ShowSnowAdventureTutorial()
        {
            var cell8P7 = fieldViewController.Value.FieldGrid.FieldToScreen(8f, 4f);

            var nextPos = new Vector2(gameSize.x / 2f, gameSize.y * 0.7f);
            var pos = new Vector3(cell8P7.x, cell8P7.y);

            var cellSize = Tools.GetMatchCellSize(fieldViewController.Value.FieldGrid);
            // The spotlight is 3.4 by 1.4 cells, centred on field (8, 4), and the text reuses the
            // first trigger's key.
            var size = new Vector2(3.4f, 1.4f) * cellSize;
            tutorialPanel.CreateBuilder()
                .SetMode(FarmTutorialPanel.Mode.Arrowed)
                .SetCloseOnClick(true)
                .SetupFlashLight(pos, size)
                .SetText(Strings.Get(Tutorial_0_0))
                .SetPopupPosition(nextPos)
                .Show();
        }
    }
}
