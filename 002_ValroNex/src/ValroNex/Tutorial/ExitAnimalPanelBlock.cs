/*
 * Points the player at the animal panel's unlock button in one triggered step. InitImpl finds the
 * AnimalPanel in the scene and caches its unlock_btn image, so the panel has to exist when the
 * block initializes. When the trigger is ready, the block marks itself in progress, turns on the
 * button's unlock animation and shows an arrow-only click hint. It marks itself finished right
 * away without waiting for the click, and closing the hint turns the animation off.
 */
using UnityEngine;

using ValroNex.Farm;
using ValroNex.Triggers;
using ValroNex.Farm.UI;
using ValroNex.Common;
using UnityEngine.UI;

namespace ValroNex.Tutorial
{
   public class ExitAnimalPanelBlock : TutorialBlock
   {
      private const string Tutorial_0 = "tutorial_exit_animal_panel_0";

      private AnimalPanel animalPanel;
      private Image unlockBtn;

      protected override void InitImpl()
      {
         BlockId = "tutorial_exit_animal_panel";

         CheckIfActive(BlockId);

         animalPanel = GameObject.FindObjectOfType<AnimalPanel>();

         unlockBtn = animalPanel.GetComponent<TutorialObjectContainer>()
             .GetObject<Image>("unlock_btn");
      }

      protected override void CheckTriggersImpl()
      {
         if (triggerSystem.IsTriggerReady(Tutorial_0))
         {
            triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
            triggerSystem.DisposeTrigger(Tutorial_0);

            // The click zone is placed at the button's screen position and targets the button
            // object itself.
            Vector2 unlockPos = Camera.main.WorldToScreenPoint(unlockBtn.transform.position);
            GameObject unlockButtonAnim = unlockBtn.transform.Find("ButtonUnlockAnim").gameObject;
            unlockButtonAnim.SetActive(true);

            FarmTutorialPanel.Builder builder = tutorialPanel.CreateBuilder();
            builder.SetMode(FarmTutorialPanel.Mode.ArrowOnly)
                .SetupInteractionZone(TutorialInteractionZone.Mode.Click, unlockPos)
                .SetInteractionZoneTarget(unlockBtn.gameObject)
                .SetCloseOnClick(false)
                .SetCloseOnInteraction(true)
                .SetOnClose(() =>
                {
                   unlockButtonAnim.SetActive(false);
                })
                .Show();

            triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
         }
      }
   }
}
