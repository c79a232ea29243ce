/*
 * Introduces roads on the match-3 field with one closable popup and a MatchRoads spotlight over a
 * wide field area. It follows the single-step pattern: the block goes in progress and shows an
 * empty panel. After a 1.7 delay a popup replaces that panel, while the trigger is disposed and
 * the block finished in the same call that scheduled it.
 */
using ValroNex.Match3;
using ValroNex.Match3.View;
using ValroNex.Triggers;
using UnityDI;
using UnityEngine;
using Discord;

namespace ValroNex.Tutorial
{
    public class Match3RoadsBlock : TutorialBlock
    {
        private const string Tutorial_0 = "tutorial_match3_roads";

        [Dependency]
        protected Reference<ViewController> viewController = null;

        /// <summary>
        /// Reads the grid through the reference on each access, so every use gets the current
        /// ViewController value.
        /// </summary>
        protected FieldGrid Grid { get { return viewController.Value.FieldGrid; } }

        protected override void InitImpl()
        {
            BlockId = Tutorial_0;
            CheckIfActive(BlockId);
        }

        protected override void CheckTriggersImpl()
        {
            if (triggerSystem.IsTriggerReady(Tutorial_0))
            {
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

                tutorialPanel.CreateBuilder()
                    .SetMode(FarmTutorialPanel.Mode.Empty)
                    .SetCloseOnClick(false)
                    .Show();

                DoAfterDelay(1.7f, () =>
                {
                    tutorialPanel.Hide(false);

                    var nextPos = new Vector2(gameSize.x / 2f, gameSize.y * 7f / 10f);
                    // The spotlight centre is the midpoint of the screen points for field (3, 0)
                    // and (6, 8). The Vector3 sum is halved, then cast to Vector2.
                    var screenPos = (Vector2)((Grid.FieldToScreen(3f, 0f) + Grid.FieldToScreen(6f, 8f)) / 2f);
                    var cellSize = Tools.GetMatchCellSize(Grid);
                    // The spotlight spans 9 by 4 cells with the MatchRoads shape, and the popup
                    // sits at 70% of game height.
                    tutorialPanel.CreateBuilder()
                        .SetMode(FarmTutorialPanel.Mode.Simple)
                        .SetupInteractionZone(TutorialInteractionZone.Mode.None)
                        .SetCloseOnClick(true)
                        .SetText(Strings.Get(Tutorial_0))
                        .SetPopupPosition(nextPos)
                        .SetupFlashLight(screenPos, new Vector2(9f, 4f) * cellSize, 0f, FlashLightType.MatchRoads)
                        .Show();
                });

                triggerSystem.DisposeTrigger(Tutorial_0);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
            }
        }
    }
}
