/*
 * Teaches one guided swap on the board when the surprise box trigger is ready. Input is blocked
 * during a 2.5 second delay. Tutorial then turns input back on, limits ProcessedPoints to cells
 * (2,4) and (3,4), draws a tutorial hint and shows an arrowed panel with a swap arrow, flashlight
 * and text. The player's click or drag in the zone closes the panel. OnClose then undoes the hint
 * and point limit, hides the panel, disposes the trigger and marks the block finished.
 */
using Discord;
using ValroNex.Match3;
using ValroNex.Match3.View;
using ValroNex.Triggers;
using ValroNex.Utils;
using UnityDI;
using UnityEngine;

namespace ValroNex.Tutorial
{
    public class SurpriseBoxBlock : TutorialBlock
    {
        /// <summary>
        /// Built in InitImpl as BlockId plus "_0", e.g. tutorial_match3_surprise_box_0.
        /// </summary>
        private string trigger;
        private float delay;
        
        [Dependency]
        private Reference<Match3InputController> inputCtrlRef;
        [Dependency]
        private Reference<ViewController> viewCtrlRef;
        
        private Match3InputController InputCtrl { get { return inputCtrlRef.Value; } }
        private ViewController ViewCtrl { get { return viewCtrlRef.Value; } }

        public SurpriseBoxBlock()
        {
            
        }

        protected override void InitImpl()
        {
            BlockId = "tutorial_match3_surprise_box";
            trigger = BlockId + "_0";
            delay = 2.5f;
            CheckIfActive(BlockId);
        }

        protected override void CheckTriggersImpl()
        {
            if (triggerSystem.IsTriggerReady(trigger))
            {
                // Input stays off for the whole delay so the board cannot change before the lesson
                // points at its cells.
                InputCtrl.AllowedInput = false;
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
                DoAfterDelay(delay, Tutorial);
            }
        }

        private void Tutorial()
        {
            InputCtrl.AllowedInput = true;
            var line = new MatchLine(Point.Default, new Point(3, 3), new Point(2, 4), new Point(3, 5));
            // The regular hint is hidden first so only the tutorial hint line is visible.
            ViewCtrl.HideHint();
            ViewCtrl.ShowHintTutorial(line);
            // This list is the one OnClose clears, so it must remain assigned until the panel
            // closes.
            InputCtrl.ProcessedPoints = new System.Collections.Generic.List<Point>() {new Point(2, 4), new Point(3, 4)};
            var popupPos = new Vector2(gameSize.x / 2, gameSize.y * 0.25f);
            // An x of 2.5 is halfway between the processed points (2,4) and (3,4), so the arrow
            // and the 170 by 80 zone sit across the pair.
            var worldPos1 = ViewCtrl.FieldGrid.FieldToScreen(2.5f, 4);
            var targetPos = (Vector2)worldPos1;
            // Screen size of one cell; the flashlight around (3,4) is 3.5 cells square.
            var cellSize = Tools.GetMatchCellSize(ViewCtrl.FieldGrid); 
            var worldPos2 = (Vector2)ViewCtrl.FieldGrid.FieldToScreen(3, 4);

            tutorialPanel.CreateBuilder()
                .SetMode(FarmTutorialPanel.Mode.Arrowed)

                .SetupInteractionZone(TutorialInteractionZone.Mode.Click | TutorialInteractionZone.Mode.Drag, targetPos)
                .SetInteractionZoneSize(new Vector2(170, 80))

                .SetupArrow((Vector2)worldPos1, 0, FarmTutorialPanel.ArrowType.Swap)

                .SetText(Strings.Get(BlockId))
                .SetPopupPosition(popupPos)
                .SetDogAnimationType(DogUIPreview.GreetingAnimations.Random)
                
                .SetupFlashLight((Vector2)worldPos2, new Vector2(3.5f, 3.5f) * cellSize)
                
                .SetCloseOnInteraction(true)
                .SetOnClose(OnClose)
                .Show();
        }

        /// <summary>
        /// Runs once when the player's interaction closes the panel; teardown happens before the
        /// trigger and status change.
        /// </summary>
        private void OnClose()
        {
            ViewCtrl.HideHintTutorial();
            InputCtrl.ProcessedPoints.Clear();
            tutorialPanel.Hide(true);
            triggerSystem.DisposeTrigger(trigger);
            triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
        }
    }
}
