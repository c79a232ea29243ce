/*
 * Handles one-shot tutorial reactions that fire independently during play rather than as a
 * sequence. The three first-care triggers only play a sound and dispose themselves. The two
 * animal-upgrade triggers each show a simple popup near the bottom of the screen that closes on
 * click. Every branch is independent, so any combination of ready triggers is handled in one
 * CheckTriggersImpl call.
 */
using UnityEngine;

using DG.Tweening;
using ValroNex.UI;
using UnityEngine.UI;
using ValroNex.Common;
using ValroNex.Farm.UI;
using ValroNex.Farm.Info;
using Discord;
using ValroNex.Audio;
using ValroNex.Triggers;
using UnityDI;

namespace ValroNex.Tutorial
{
   public class DynamicTutorialsBlock : TutorialBlock
   {
      private const string Tutorial_FirstTime_Eat = "animal_first_feed";
      private const string Tutorial_FirstTime_Comb = "animal_first_comb";
      private const string Tutorial_FirstTime_Wash = "animal_first_wash";
      private const string Tutorial_AnimalUpgraded_First = "animal_upgraded_first_time";
      private const string Tutorial_AnimalUpgraded_Full = "animal_upgraded_full";

      /// <summary>
      /// Computed once in InitImpl from gameSize: centered horizontally at 10 percent of the
      /// height, for example (540, 192) for a 1080x1920 game.
      /// </summary>
      private Vector2 lowPopupPosition;

      [Dependency]
      protected AudioManager audioManager = null;

      protected override void InitImpl()
      {
         BlockId = "dynamic_tutorials";

         CheckIfActive(BlockId);

         lowPopupPosition = new Vector2(gameSize.x * 0.5f, gameSize.y * 0.1f);
      }

      protected override void CheckTriggersImpl()
      {
         if (triggerSystem.IsTriggerReady(Tutorial_FirstTime_Eat))
         {
            // Feeding, combing and washing all play the same sound, and each trigger is disposed
            // right after.
            audioManager.PlaySound("combo_12");
            triggerSystem.DisposeTrigger(Tutorial_FirstTime_Eat);
         }

         if (triggerSystem.IsTriggerReady(Tutorial_FirstTime_Comb))
         {
            audioManager.PlaySound("combo_12");
            triggerSystem.DisposeTrigger(Tutorial_FirstTime_Comb);
         }

         if (triggerSystem.IsTriggerReady(Tutorial_FirstTime_Wash))
         {
            audioManager.PlaySound("combo_12");
            triggerSystem.DisposeTrigger(Tutorial_FirstTime_Wash);
         }

         if (triggerSystem.IsTriggerReady(Tutorial_AnimalUpgraded_First))
         {
            // The popup is shown before the trigger is disposed, both within the same check.
            FarmTutorialPanel.Builder builder = tutorialPanel.CreateBuilder();
            builder.SetMode(FarmTutorialPanel.Mode.Simple)
            .SetCloseOnClick(true)
            .SetDisableInputCooldown()
            .SetPopupPosition(lowPopupPosition)
            .SetText(Strings.Get("tutorial_animal_upgraded_first_time"))
            .Show();

            triggerSystem.DisposeTrigger(Tutorial_AnimalUpgraded_First);
         }

         if (triggerSystem.IsTriggerReady(Tutorial_AnimalUpgraded_Full))
         {
            FarmTutorialPanel.Builder builder = tutorialPanel.CreateBuilder();
            // Same layout as the first-upgrade popup; only the text key differs.
            builder.SetMode(FarmTutorialPanel.Mode.Simple)
            .SetCloseOnClick(true)
            .SetDisableInputCooldown()
            .SetPopupPosition(lowPopupPosition)
            .SetText(Strings.Get("tutorial_animal_upgraded_full"))
            .Show();

            triggerSystem.DisposeTrigger(Tutorial_AnimalUpgraded_Full);
         }
      }
   }
}
