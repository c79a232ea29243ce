/*
 * Shows one prompt when the switch-animals trigger fires: a flashlight on the Match3 button with
 * explanatory text, closable by a tap. The button's ForceAllowAttention flag is set while the
 * prompt is up and cleared when it closes; the block is disposed and finished in the same pass.
 */
using Discord;
using ValroNex.Farm.UI;
using ValroNex.Triggers;
using UnityDI;
using UnityEngine;

namespace ValroNex.Tutorial
{
    public class SwitchAnimalBlock : TutorialBlock
    {
        private string Tutorial_SwitchAnimal_0 = "tutorial_switch_animals_0";

        [Dependency]
        protected Reference< FarmPanel > farmPanel;
        
        public SwitchAnimalBlock() : base()
        {
        }
        
        protected override void InitImpl()
        {
            this.BlockId = "tutorial_switch_animals";
            this.CheckIfActive(this.BlockId);
        }
        
        protected override void CheckTriggersImpl()
        {
            if (this.triggerSystem.IsTriggerReady(Tutorial_SwitchAnimal_0))
            {
                triggerSystem.ChangeBlockStatus(this.BlockId, BlockStatus.IN_PROGRESS);

                // Reads the Match3 button from the farm panel's tutorial object container and
                // converts its world position with the main camera.
                var match3Btn = this.farmPanel.Value.GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("match_3_btn");
                var match3BtnPosition = UnityEngine.Camera.main.WorldToScreenPoint(match3Btn.transform.position);

                var builder = tutorialPanel.CreateBuilder();
                builder.SetMode(FarmTutorialPanel.Mode.Empty)
                    .SetPopupPosition(new Vector2(this.gameSize.x * 0.5f, this.gameSize.y * 0.30f))
                    .SetText(Strings.Get("tutorial_switch_animals"))
                    .SetupFlashLight(match3BtnPosition, new Vector2(match3Btn.rect.width, match3Btn.rect.height) * 1.2f, 0f, FlashLightType.Default)
                    .SetCloseOnClick(true)
                    .SetOnClose(() =>
                    {
                        match3Btn.GetComponent<PlayMatch3Button>().ForceAllowAttention = false;
                    });
                builder.Show();
                
                // Set after Show and cleared again by the OnClose callback above.
                match3Btn.GetComponent<PlayMatch3Button>().ForceAllowAttention = true;

                // After 2 s the text popup is forced visible.
                DoAfterDelay(2.0f, () =>
                {
                    tutorialPanel.ForceShowTextPopup();
                });
                
                triggerSystem.DisposeTrigger(Tutorial_SwitchAnimal_0);
                // Finished right away; the panel closes on its own later.
                triggerSystem.ChangeBlockStatus(this.BlockId, BlockStatus.FINISHED);
            }
        }
    }
}
