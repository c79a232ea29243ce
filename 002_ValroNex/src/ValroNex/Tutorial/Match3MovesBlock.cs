/*
 * Points out the moves counter in the match-3 UI when its trigger fires; the block id and the
 * trigger key are the same string. An empty panel is shown first. After a 1.7 delay it is replaced
 * by a closable popup that spotlights the counter's "moves_count" object. The trigger is disposed
 * and the block finished in the same call, ahead of the delayed popup.
 */
using System;
using ValroNex.Match3.UI;
using ValroNex.Triggers;
using UnityEngine;

namespace ValroNex.Tutorial
{
    public class Match3MovesBlock : TutorialBlock
    {
        private const string Tutorial_Moves_0 = "tutorial_match3_moves";

        protected override void InitImpl()
        {
            BlockId = Tutorial_Moves_0;
            CheckIfActive(BlockId);
        }

        protected override void CheckTriggersImpl()
        {
            if (triggerSystem.IsTriggerReady(Tutorial_Moves_0))
            {
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

                tutorialPanel.CreateBuilder()
                    .SetMode(FarmTutorialPanel.Mode.Empty)
                    .SetCloseOnClick(false)
                    .Show();

                DoAfterDelay(1.7f, () =>
                {
                    tutorialPanel.Hide(false);

                    // The counter is found by a scene search when the delayed action runs. Its
                    // TutorialObjectContainer supplies the named RectTransform.
                    var movesCounter = UnityEngine.Object.FindObjectOfType<MovesCounter>();
                    var movesIcon = movesCounter.GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("moves_count");

                    var nextPos = new Vector2(gameSize.x / 2f, gameSize.y / 2f);
                    // The icon's world position is turned into a screen point through mainCamera,
                    // so the spotlight lines up with the icon.
                    var screenPos = (Vector2)mainCamera.WorldToScreenPoint(movesIcon.transform.position);

                    // Both spotlight dimensions come from the icon width, so a 100-wide icon gives
                    // a 60 by 120 spotlight.
                    tutorialPanel.CreateBuilder()
                        .SetMode(FarmTutorialPanel.Mode.Simple)
                        .SetupInteractionZone(TutorialInteractionZone.Mode.None)
                        .SetCloseOnClick(true)
                        .SetText(Strings.Get(Tutorial_Moves_0))
                        .SetPopupPosition(nextPos)
                        .SetupFlashLight(screenPos, new Vector2(movesIcon.rect.width * 0.6f, movesIcon.rect.width * 1.2f))
                        .Show();
                });

                triggerSystem.DisposeTrigger(Tutorial_Moves_0);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
            }
        }
    }
}
