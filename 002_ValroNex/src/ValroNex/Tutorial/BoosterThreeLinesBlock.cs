/*
 * Runs a one-shot booster tutorial in the match-3 level. When its single trigger is ready, the
 * block marks itself in progress and shows an empty panel. After 0.1 s it swaps that panel for a
 * text popup and a circular flashlight on the level window's first booster slot. The trigger is
 * disposed and the block marked finished inside that delayed callback, once the highlight is
 * already on screen.
 */
using ValroNex.Match3;
using ValroNex.Triggers;
using UnityEngine;

namespace ValroNex.Tutorial
{
	public class BoosterThreeLinesBlock : TutorialBlock
	{
		private const string Tutorial_0 = "tutorial_booster_three_lines_0";

		public BoosterThreeLinesBlock()
		{
		}

		protected override void InitImpl()
		{
			BlockId = "tutorial_booster_three_lines";
			CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			if (triggerSystem.IsTriggerReady(Tutorial_0))
			{
				triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

				// This empty panel does not close on click, so it stays up for the whole 0.1 s
				// wait until the delayed callback hides it.
				var builder = tutorialPanel.CreateBuilder();
				builder
					.SetMode(FarmTutorialPanel.Mode.Empty)
					.SetCloseOnClick(false)
					.Show();

				DoAfterDelay(0.1f, () =>
				{
					tutorialPanel.Hide(false);

					var levelWindow = FindObjectOfType<Match3LevelWindow>();
					var firstBooster = levelWindow.GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("booster_slot_1");

					// The popup is centred horizontally at 60% of the game height, e.g. a
					// 1080x1920 game size gives (540, 1152).
					var popupPosition = new Vector2(gameSize.x * .5f, gameSize.y * 0.6f);
					var targetScreenPosition = (Vector2)mainCamera.WorldToScreenPoint(firstBooster.position);

					var b = tutorialPanel.CreateBuilder();

					// The flashlight circle is twice the slot's rect size. The panel closes on
					// interaction with the slot itself, not on a click elsewhere.
					b.SetMode(FarmTutorialPanel.Mode.Simple)
						.SetupInteractionZone(TutorialInteractionZone.Mode.Click, targetScreenPosition, firstBooster.gameObject)
						.SetCloseOnClick(false).SetCloseOnInteraction(true)
						.SetText(Strings.Get(Tutorial_0))
						.SetPopupPosition(popupPosition)
						.SetupFlashLight(targetScreenPosition, firstBooster.rect.size * 2f, 0f, FlashLightType.Circle)
						.Show();

					triggerSystem.DisposeTrigger(Tutorial_0);
					triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
				});
			}

		}
	}
}
