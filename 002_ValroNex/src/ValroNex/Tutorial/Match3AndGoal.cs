/*
 * Teaches one swap and then the level goal in three trigger-driven steps. The first trigger covers
 * the field with an empty panel and, 0.5 s later, shows a swap hint with an arrow and a
 * flashlight. The second removes the hint, sets SwapDenied and puts the empty panel back. The
 * third highlights the single goal target and clears SwapDenied when that popup closes.
 * ProcessedPoints and SwapDenied carry the input limits from one step to the next, and the block
 * goes from IN_PROGRESS to FINISHED.
 */
using System.Collections.Generic;
using Discord;
using DG.Tweening;
using ValroNex.Match3;
using ValroNex.Match3.UI;
using ValroNex.Match3.View;
using UnityDI;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace ValroNex.Tutorial
{
	public class Match3AndGoal : TutorialBlock
	{
		private const string Tutorial_0_0 = "tutorial_match3_and_goal_0";
		private const string Tutorial_0_1 = "tutorial_match3_and_goal_1";
		private const string Tutorial_0_2 = "tutorial_match3_and_goal_2";

		[Dependency]
		protected Reference<Match3InputController> inputController;
		
		[Dependency]
		protected Reference<ViewController> fieldViewController;

		private Match3InputController InputController
		{
			get { return inputController.Value; }
		}
		private ViewController FieldViewController
		{
			get { return fieldViewController.Value; }
		}

		protected override void InitImpl()
		{
			BlockId = "tutorial_match3_and_goal";
			CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			// The three trigger checks are separate ifs, so any that are ready together run in
			// this order in one call.
			if (triggerSystem.IsTriggerReady(Tutorial_0_0))
			{
				triggerSystem.ChangeBlockStatus(BlockId, Triggers.BlockStatus.IN_PROGRESS);
				
				var b = tutorialPanel.CreateBuilder().SetMode(FarmTutorialPanel.Mode.Empty).SetCloseOnClick(false);
				b.Show();

				// The first trigger is disposed inside this callback, after the hint is shown, so
				// it is still ready during the 0.5 s wait.
				DoAfterDelay(0.5f, () => {
					tutorialPanel.Hide(false);
					
					var match = new MatchLine {
						new Point(2, 4),
						new Point(3, 5),
						new Point(4, 4)
					};
					FieldViewController.HideHint();
					FieldViewController.ShowHintTutorial(match);
					// The pair (3,4) and (3,5) has midpoint (3, 4.5), the point FieldToScreen maps
					// for the arrow and zone; the popup sits at a quarter of the screen height.
					InputController.ProcessedPoints = new List<Point> {
						new Point(3, 4),
						new Point(3, 5)
					};
					
					var popupPosition = new Vector2(gameSize.x / 2, gameSize.y * 0.25f);
					var targetPosition0 = (Vector2) FieldViewController.FieldGrid.FieldToScreen(3f, 4.5f);
					var targetPosition1 = (Vector2) FieldViewController.FieldGrid.FieldToScreen(3f, 4.5f);
					
					var builder = tutorialPanel.CreateBuilder();
					var cellSize = Tools.GetMatchCellSize(FieldViewController.FieldGrid);
					
					builder.SetMode(FarmTutorialPanel.Mode.Arrowed);
					builder.SetupInteractionZone(TutorialInteractionZone.Mode.Click | TutorialInteractionZone.Mode.Drag, targetPosition1);
					builder.SetInteractionZoneSize(new Vector2(170, 80));
					builder.SetupArrow(targetPosition0, -90, FarmTutorialPanel.ArrowType.Swap);
					builder.SetText(Strings.Get(Tutorial_0_0));
					builder.SetPopupPosition(popupPosition);
					builder.SetDogAnimationType(DogUIPreview.GreetingAnimations.Barks);
					// The flashlight is 2.1 by 3.1 cells, centred on the same midpoint.
					builder.SetupFlashLight(targetPosition0, new Vector2(2.1f, 3.1f) * cellSize, 0, FlashLightType.Match3);
					builder.Show();
					
					triggerSystem.DisposeTrigger(Tutorial_0_0);
				});
			}
			
			if (triggerSystem.IsTriggerReady(Tutorial_0_1))
			{
				tutorialPanel.Hide(false);
				FieldViewController.HideHintTutorial();
				FieldViewController.SwapDenied = true;
				InputController.ProcessedPoints = new List<Point>();
				triggerSystem.DisposeTrigger(Tutorial_0_1);
				
				// Once the hint is gone, an empty panel that ignores clicks covers the screen
				// until the third trigger hides it.
				var b = tutorialPanel.CreateBuilder().SetMode(FarmTutorialPanel.Mode.Empty).SetCloseOnClick(false);
				b.Show();
			}

			if (triggerSystem.IsTriggerReady(Tutorial_0_2))
			{
				// This step disposes its trigger first, before the goal lookups.
				triggerSystem.DisposeTrigger(Tutorial_0_2);
				
				var goalsCollection = FindObjectOfType<GoalsWithCounter>();
				// Searches the children of GoalsWithCounter for the container and takes the
				// RectTransform named "single_target".
				var targetComponent = goalsCollection.GetComponentInChildren<TutorialObjectContainer>()
					.GetObject<RectTransform>("single_target");
				
				tutorialPanel.Hide(false);
				
				var popupPosition = new Vector2(gameSize.x / 2, gameSize.y / 2);
				var worldPos = mainCamera.WorldToScreenPoint(targetComponent.position);
				var targetPosition = new Vector2(worldPos.x, worldPos.y);
				
				// The flashlight is 1.6 times the target's rect size at its screen position;
				// closing the popup clears the SwapDenied set by the second trigger.
				var builder = tutorialPanel.CreateBuilder()
					.SetMode(FarmTutorialPanel.Mode.Simple)
					.SetupInteractionZone(TutorialInteractionZone.Mode.None, Vector2.zero)
					.SetCloseOnClick(true)
					.SetText(Strings.Get(Tutorial_0_2))
					.SetPopupPosition(popupPosition)
					.SetOnClose(() => FieldViewController.SwapDenied = false)
					.SetupFlashLight(targetPosition, targetComponent.rect.size * 1.6f);
				builder.Show();

				// FINISHED is set as soon as the popup is shown, not when it closes.
				triggerSystem.ChangeBlockStatus(BlockId, Triggers.BlockStatus.FINISHED);
			}
		}
	}
}
