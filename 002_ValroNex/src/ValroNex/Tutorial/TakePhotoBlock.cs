/*
 * Shows a single centred, tap-to-close text prompt when its trigger fires, then disposes the
 * trigger and marks the block finished in the same pass.
 */
using ValroNex.Triggers;
using UnityEngine;

namespace ValroNex.Tutorial
{
    public class TakePhotoBlock : TutorialBlock
    {
        private const string Tutorial_0 = "tutorial_take_photo_0";

        public TakePhotoBlock()
            : base()
        {
        }

        protected override void InitImpl()
        {
            this.BlockId = "tutorial_take_photo";

            this.CheckIfActive(this.BlockId);
        }

        protected override void CheckTriggersImpl()
        {
            if (this.triggerSystem.IsTriggerReady(Tutorial_0))
            {
                this.triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
                
                var textPopupPosition = new Vector2(this.gameSize.x / 2.0f, this.gameSize.y / 2.0f);

                var builder = this.tutorialPanel.CreateBuilder();

                // The trigger name doubles as the localisation key for the text.
                builder.SetMode(FarmTutorialPanel.Mode.Simple).SetCloseOnClick(true)
                    .SetText(Strings.Get(Tutorial_0)).SetPopupPosition(textPopupPosition);

                builder.Show();

                this.triggerSystem.DisposeTrigger(Tutorial_0);
                this.triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
            }
        }
    }
}
