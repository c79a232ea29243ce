/*
 * Runs a three-step match-3 tutorial driven by trigger ids. The first trigger covers the screen
 * and, after a delay, highlights one swap; the second removes that guidance and sets SwapDenied;
 * the third points at the first goal counter and clears SwapDenied when its popup closes. Each
 * step checks its own trigger in CheckTriggersImpl and disposes it once handled. The block status
 * moves from IN_PROGRESS to FINISHED. The steps share state only through the view controller, the
 * input controller's ProcessedPoints and the tutorial panel.
 */
using System.Collections.Generic;
using Discord;
using DG.Tweening;
using ValroNex.Match3;
using ValroNex.Match3.UI;
using ValroNex.Match3.View;
using UnityDI;
using UnityEngine;
using Time = UnityEngine.Time;

// ReSharper disable once CheckNamespace
namespace ValroNex.Tutorial
{
	public class HiddenObjectBlock : TutorialBlock
	{
		/// <summary>
		/// Serves as the first trigger id and also as the localisation key for the swap hint text.
		/// </summary>
		private const string Tutorial_HO_0 = "tutorial_match3_ho_0";
		/// <summary>
		/// Also serves as the text key for the goal popup that the third trigger shows.
		/// </summary>
		private const string Tutorial_HO_1 = "tutorial_match3_ho_1";
		private const string Tutorial_HO_2 = "tutorial_match3_ho_2";

		[Dependency]
		protected Reference<Match3InputController> inputController;

		[Dependency]
		protected Reference<ViewController> fieldViewController;

		protected override void InitImpl()
		{
			// Set before CheckIfActive, which is passed this same id.
			BlockId = "tutorial_ho";
			CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			// The three checks are separate ifs, so triggers that are ready in the same call are
			// all handled, in this order.
			if (triggerSystem.IsTriggerReady(Tutorial_HO_0))
			{
				triggerSystem.ChangeBlockStatus(BlockId, Triggers.BlockStatus.IN_PROGRESS);
				
				// An empty panel with click-to-close off covers the field for the 1.7 s before the
				// swap hint appears.
				var b = tutorialPanel.CreateBuilder().SetMode(FarmTutorialPanel.Mode.Empty).SetCloseOnClick(false);
				b.Show();
				
				DoAfterDelay(1.7f, () => {
					tutorialPanel.Hide(false);
					
					var match = new MatchLine {
						new Point(4, 4),
						new Point(5, 3),
						new Point(6, 4)
					};
					fieldViewController.Value.HideHint();
					fieldViewController.Value.ShowHintTutorial(match);
					// The two cells (5,4) and (5,3) have midpoint (5, 3.5) in field coordinates,
					// which is the point FieldToScreen converts below for the arrow, the
					// interaction zone and the flashlight.
					inputController.Value.ProcessedPoints = new List<Point> {
						new Point(5, 4),
						new Point(5, 3)
					};
					
					var popupPosition = new Vector2(gameSize.x / 2, gameSize.y * 0.75f);
					var targetPosition0 = (Vector2) fieldViewController.Value.FieldGrid.FieldToScreen(5f, 3.5f);
					var targetPosition1 = (Vector2) fieldViewController.Value.FieldGrid.FieldToScreen(5f, 3.5f);
					
					var builder = tutorialPanel.CreateBuilder();
					var cellSize = Tools.GetMatchCellSize(fieldViewController.Value.FieldGrid);
					
					builder.SetMode(FarmTutorialPanel.Mode.Arrowed);
					builder.SetupInteractionZone(TutorialInteractionZone.Mode.Click | TutorialInteractionZone.Mode.Drag, targetPosition1);
					builder.SetInteractionZoneSize(new Vector2(170, 80));
					builder.SetupArrow(targetPosition0, -90, FarmTutorialPanel.ArrowType.Swap);
					builder.SetText(Strings.Get(Tutorial_HO_0));
					builder.SetPopupPosition(popupPosition);
					// The flashlight spans 2 cells by 3, scaled by the current cell size, with a
					// rotation argument of 180.
					builder.SetupFlashLight(targetPosition0, new Vector2(2f, 3f) * cellSize, 180, FlashLightType.Match3);
					builder.SetOnClose(() => {
						// After the popup closes, game time runs at 0.4 speed from the 1 s mark to
						// the 2 s mark and then returns to 1.
						DoAfterDelay(1f, () => Time.timeScale = 0.4f);
						DoAfterDelay(2f, () => Time.timeScale = 1f);
					});
					builder.Show();
				});
				
				// Runs at once, outside the delayed callback, so the trigger is disposed before
				// the hint is shown.
				triggerSystem.DisposeTrigger(Tutorial_HO_0);
			}
			
			if (triggerSystem.IsTriggerReady(Tutorial_HO_1))
			{
				tutorialPanel.Hide(false);
				fieldViewController.Value.HideHintTutorial();
				// Stays true until the goal popup of the third trigger closes.
				fieldViewController.Value.SwapDenied = true;
				inputController.Value.ProcessedPoints = new List<Point>();
				triggerSystem.DisposeTrigger(Tutorial_HO_1);
			}

			if (triggerSystem.IsTriggerReady(Tutorial_HO_2))
			{
				var goalsCollection = FindObjectOfType<GoalsWithCounter>();
				// The container is taken from the GoalsWithCounter object itself, not its
				// children, and the target is fetched by the name "first_target".
				var targetComponent = goalsCollection.GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("first_target");
				
				tutorialPanel.Hide(false);
				
				var popupPosition = new Vector2(gameSize.x / 2, gameSize.y / 2);
				// The target's world position goes through mainCamera into screen space so the
				// flashlight sits over the goal; the flashlight is twice the target's rect size.
				var worldPos = mainCamera.WorldToScreenPoint(targetComponent.position);
				var targetPosition = new Vector2(worldPos.x, worldPos.y);
				
				var builder = tutorialPanel.CreateBuilder()
					.SetMode(FarmTutorialPanel.Mode.Simple)
					.SetupInteractionZone(TutorialInteractionZone.Mode.None, Vector2.zero)
					.SetCloseOnClick(true)
					.SetText(Strings.Get(Tutorial_HO_1))
					.SetPopupPosition(popupPosition)
					.SetOnClose(() => fieldViewController.Value.SwapDenied = false)
					.SetupFlashLight(targetPosition, targetComponent.rect.size * 2f);
				builder.Show();

				triggerSystem.DisposeTrigger(Tutorial_HO_2);
				triggerSystem.ChangeBlockStatus(BlockId, Triggers.BlockStatus.FINISHED);
			}
		}
	}
}
