/*
 * After a 1.5 second delay, highlights the button named booster_slot_3 under the scene's Boosters
 * object. Once that button is pressed, a full-screen panel shows a hand at a board cell. The
 * trigger is disposed and the block marked finished in the same call that schedules the delay,
 * before either panel appears.
 */
namespace ValroNex.Tutorial
{
	using Discord;
	using ValroNex.Match3.View;
	using ValroNex.Match3.UI;
	using ValroNex.Triggers;
	using UnityDI;
	using UnityEngine;
	using Object = UnityEngine.Object;

	public class ColorBombBoosterBlock : TutorialBlock
	{
		private const string Tutorial_Trigger = "tutorial_match3_color_bomb_0";
		[Dependency] protected Reference<ViewController> fieldViewController;

		protected override void InitImpl()
		{
			BlockId = "tutorial_match3_color_bomb";
			CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			if (triggerSystem.IsTriggerReady(Tutorial_Trigger))
			{
				triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

				DoAfterDelay(1.5f, () =>
				{
					var boosters = Object.FindObjectOfType<Boosters>();
					var btnRect = boosters.GetComponent<TutorialObjectContainer>()
						.GetObject<RectTransform>("booster_slot_3");
					
					var viewController = fieldViewController.Value;
					// Converts the button's world position to screen space and shifts it 6 units
					// down; the zone, the flash and the hand all use this point.
					Vector2 position = (Vector2) Camera.main.WorldToScreenPoint(btnRect.position) + new Vector2(0, -6);
					Vector3 interactionPosition = viewController.FieldGrid.FieldToScreen(6f, 3.5f);
					Vector2[] handAnimation1 = { position, position };
					Vector2[] handAnimation2 = { interactionPosition, interactionPosition };
					
					tutorialPanel.CreateBuilder()
						.SetMode(FarmTutorialPanel.Mode.Empty)
						.SetCloseOnInteraction(true)
						.SetCloseOnClick(false)
						.SetupInteractionZone(TutorialInteractionZone.Mode.Click, position, btnRect.gameObject)
						.SetupFlashLight(position, btnRect.rect.size * 2, 0f, FlashLightType.Circle)
						.SetHandAnimation(handAnimation1, 0f)
						.SetOnClose(() =>
						{
							// The second panel accepts a click anywhere, because its zone is
							// gameSize centered at half of gameSize. The hand stays at field point
							// (6, 3.5).
							tutorialPanel.CreateBuilder()
								.SetMode(FarmTutorialPanel.Mode.Empty)
								.SetCloseOnInteraction(true)
								.SetInteractionZoneSize(this.gameSize)
								.SetupInteractionZone(TutorialInteractionZone.Mode.Click, this.gameSize / 2)
								.SetHandAnimation(handAnimation2, 0f)
								.SetCloseOnClick(true)
								.Show();
						}
					).Show();
				});
				
				triggerSystem.DisposeTrigger(Tutorial_Trigger, false);
				triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
			}
		}
	}
}
