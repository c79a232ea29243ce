/*
 * Toggles a combing mode on the animal panel, and the mode can repeat because both triggers are
 * reset at the end. The start trigger resets the panel's interaction timer, raises
 * activate_comb_reminder and fades the unlock button out. The end trigger zeroes
 * time_since_last_interaction and fades the button back in. InitImpl must find the animal panel,
 * because the unlock image is looked up once there and cached.
 */
using ValroNex.Farm.UI;
using ValroNex.Triggers;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ValroNex.Tutorial
{
	public class CombAnimalBlock : TutorialBlock
	{
		private const string Tutorial_Start = "tutorial_combing_start";
		private const string Tutorial_End = "tutorial_combing_end";

		private Image unlockBtn;
		private ValroNex.Farm.UI.AnimalPanel animalPanel;
		private ValroNex.Farm.UI.FarmPanel farmPanel;

		public CombAnimalBlock()
		{
		}

		protected override void InitImpl()
		{
			BlockId = "tutorial_comb_animal";
			CheckIfActive(BlockId);

			animalPanel = FindObjectOfType<global::ValroNex.Farm.UI.AnimalPanel>();
			farmPanel = FindObjectOfType<FarmPanel>();

			unlockBtn = animalPanel.GetComponent<TutorialObjectContainer>().GetObject<Image>("unlock_btn");
		}

		protected override void CheckTriggersImpl()
		{
			if (triggerSystem.IsTriggerReady(Tutorial_Start))
			{
				triggerSystem.DisposeTrigger(Tutorial_Start);
				triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

				animalPanel.ResetTimeFromLastInteraction();
				triggerSystem.NotifyEventHappened(TriggerEvents.activate_comb_reminder);

				// The image is disabled only after the 0.2 s fade has finished.
				unlockBtn.DOFade(0, 0.2f).OnComplete(() => {
					unlockBtn.enabled = false;
				});
			}

			if (triggerSystem.IsTriggerReady(Tutorial_End))
			{
				triggerSystem.DisposeTrigger(Tutorial_End);

				triggerSystem.SetIntParameter(TriggerIntParameters.time_since_last_interaction, 0);
				unlockBtn.enabled = true;
				// Alpha is forced to 0 first, so the fade-in always starts from transparent.
				unlockBtn.color = new Color(1, 1, 1, 0);
				unlockBtn.DOFade(1, 0.2f);

				// Resetting both triggers lets the start and end stages fire again for the next
				// combing.
				Rollback();
			}
		}

		private void Rollback()
		{
			triggerSystem.ResetTrigger(Tutorial_Start);
			triggerSystem.ResetTrigger(Tutorial_End);
		}
	}
}
