/*
 * Opens the TutorialHintWindow dialog over a 0.6 blackout and holds the screen with an empty
 * panel. After half a second it replaces that panel with a tapping hand on the dialog's switch
 * button, which closes on interaction. The trigger is disposed up front, and the block is marked
 * finished as soon as the hand is shown, not after the tap.
 */
using ValroNex.Triggers;
using ValroNex.UI;
using UnityDI;
using UnityEngine;

namespace ValroNex.Tutorial
{
	/// <summary>
	/// Обучает переключению цели травмированного животного
	/// </summary>
	public class ChangeGoalBlock : TutorialBlock
	{
		private const string Tutorial_0 = "tutorual_change_goal_0";

		[Dependency]
		protected UiManager uiManager;

		public ChangeGoalBlock()
		{
		}

		protected override void InitImpl()
		{
			BlockId = "tutorual_change_goal";
			CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			if (triggerSystem.IsTriggerReady(Tutorial_0))
			{
				triggerSystem.DisposeTrigger(Tutorial_0);
				triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

				uiManager.ShowDialogWindow("TutorialHintWindow", new WindowOptions()
				{
					BlackoutOpacity = 0.6f
				});
				var builder = tutorialPanel.CreateBuilder();
				builder
					.SetMode(FarmTutorialPanel.Mode.Empty)
					.SetCloseOnClick(false)
					.SetCloseOnInteraction(false)
					.Show();

				// FindObjectOfType runs only after the 0.5 s delay, so the dialog opened above
				// must exist by then.
				DoAfterDelay(0.5f, () =>
				{
					tutorialPanel.Hide(false);

					var hintWinodw = FindObjectOfType<TutorialHintWindow>().GetComponent<TutorialObjectContainer>();

					var hintWindowSwitchButton = hintWinodw.GetObject<Transform>("switch_button");
					// Both positions convert the same transform, so the hand's two animation
					// points coincide and it taps in place over the click zone.
					var screenPosition = (Vector2)mainCamera.WorldToScreenPoint(hintWindowSwitchButton.transform.position);
					var buttonWorldPosition = (Vector2)mainCamera.WorldToScreenPoint(hintWindowSwitchButton.transform.position);

					var popupBuilder = tutorialPanel.CreateBuilder();
					popupBuilder
						.SetMode(FarmTutorialPanel.Mode.Empty)
						.SetupInteractionZone(TutorialInteractionZone.Mode.Click, screenPosition, hintWindowSwitchButton.gameObject)
						.SetCloseOnClick(false)
						.SetCloseOnInteraction(true)
						.SetHandAnimation(new[] { buttonWorldPosition, buttonWorldPosition }, 0f)
						.Show();

					triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
				});
			}
		}
	}
}
