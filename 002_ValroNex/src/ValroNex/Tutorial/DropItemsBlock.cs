/*
 * Introduces drop items. An empty panel covers the board for 1.7 seconds, then an arrowed panel
 * with text highlights a tall area and points across the field. The trigger is disposed and the
 * block marked finished at once, before the delayed panel appears.
 */
namespace ValroNex.Tutorial
{
	using Discord;
	using ValroNex.Match3.View;
	using ValroNex.Triggers;
	using UnityDI;
	using UnityEngine;

	public class DropItemsBlock : TutorialBlock
	{
		private const string Tutorial_DropItems_0 = "tutorial_match3_drop_items_0";
		[Dependency] protected Reference<ViewController> fieldViewController;
		
		protected override void InitImpl()
		{
			BlockId = "tutorial_match3_drop_items";
			CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			if (triggerSystem.IsTriggerReady(Tutorial_DropItems_0))
			{
				triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
					
				var builder = tutorialPanel.CreateBuilder();
				builder.SetMode(FarmTutorialPanel.Mode.Empty)
					.SetCloseOnClick(false)
					.Show();

				DoAfterDelay(1.7f, () =>
				{
					tutorialPanel.Hide(false);

					Vector2 showPosition = new Vector2(gameSize.x / 2, gameSize.y * 0.85f);
					ViewController viewController = fieldViewController.Value;
					// The flash centers on field point (4, 4) and spans 2 by 6 cells, so with a
					// 100-unit cell it covers 200 by 600; the arrow sits at (8, 4).
					Vector3 flashPosition = viewController.FieldGrid.FieldToScreen(4, 4);
					Vector3 arrowPosition = viewController.FieldGrid.FieldToScreen(8, 4);
					float cellSize = viewController.FieldGrid.GetMatchCellSize();

					FarmTutorialPanel.Builder dropBuilder = tutorialPanel.CreateBuilder();
					dropBuilder.SetMode(FarmTutorialPanel.Mode.Arrowed)
						.SetupArrow(arrowPosition, 500f, FarmTutorialPanel.ArrowType.Long)
						.SetText(Strings.Get(Tutorial_DropItems_0))
						.SetCloseOnClick(true)
						.SetPopupPosition(showPosition)
						.SetupFlashLight(flashPosition, new Vector2(2, 6) * cellSize)
					.Show();
				});

				triggerSystem.DisposeTrigger(Tutorial_DropItems_0, false);
				triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
			}
		}
	}
}
