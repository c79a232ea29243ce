/*
 * Guides one swap among blockers and then removes the guidance. The first trigger marks the block
 * IN_PROGRESS and shows an empty panel. After 1.7 s, it shows the swap hint with an arrow, a large
 * interaction zone and a wide flashlight. The second trigger hides the panel and hint, clears
 * SwapDenied, empties ProcessedPoints and marks the block FINISHED.
 */
using System.Collections.Generic;
using Discord;
using DG.Tweening;
using ValroNex.Match3;
using ValroNex.Match3.View;
using UnityDI;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace ValroNex.Tutorial
{
	public class Match3BlockersBlock : TutorialBlock
	{
		private const string Tutorial_Blockers_0 = "tutorial_match3_blockers_0";
		private const string Tutorial_Blockers_1 = "tutorial_match3_blockers_1";

		[Dependency]
		protected Reference<Match3InputController> inputController;
		
		[Dependency]
		protected Reference<ViewController> fieldViewController;

		protected override void InitImpl()
		{
			BlockId = "tutorial_match3_blockers";
			CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			if (triggerSystem.IsTriggerReady(Tutorial_Blockers_0))
			{
				triggerSystem.ChangeBlockStatus(BlockId, Triggers.BlockStatus.IN_PROGRESS);
				
				tutorialPanel.CreateBuilder().SetMode(FarmTutorialPanel.Mode.Empty).SetCloseOnClick(false).Show();

				DoAfterDelay(1.7f, () => {
					// Hide is called here without the false argument that the other hide calls in
					// this file pass.
					tutorialPanel.Hide();
					
					var match = new MatchLine {
						new Point(0, 3),
						new Point(1, 4),
						new Point(0, 5)
					};
					fieldViewController.Value.HideHint();
					fieldViewController.Value.ShowHintTutorial(match);
					// The pair (0,4) and (1,4) shares row 4; their midpoint (0.5, 4) is where the
					// arrow is placed, with a rotation of 0.
					inputController.Value.ProcessedPoints = new List<Point> {
						new Point(0, 4),
						new Point(1, 4)
					};
					
					var popupPosition = new Vector2(gameSize.x / 2, gameSize.y * 0.25f);
					var targetPosition0 = (Vector2) fieldViewController.Value.FieldGrid.FieldToScreen(0.5f, 4f);
					// The flashlight and the interaction zone centre on (1, 4), half a cell along
					// from the arrow.
					var targetPosition1 = (Vector2) fieldViewController.Value.FieldGrid.FieldToScreen(1f, 4f);
					var targetPosition2 = (Vector2) fieldViewController.Value.FieldGrid.FieldToScreen(1f, 4f);
					
					var builder = tutorialPanel.CreateBuilder();
					var cellSize = Tools.GetMatchCellSize(fieldViewController.Value.FieldGrid);
					
					builder.SetMode(FarmTutorialPanel.Mode.Arrowed);
					builder.SetupInteractionZone(TutorialInteractionZone.Mode.Click | TutorialInteractionZone.Mode.Drag, targetPosition2);
					// The zone is square, 200 by 200.
					builder.SetInteractionZoneSize(new Vector2(200, 200));
					builder.SetupArrow(targetPosition0, 0, FarmTutorialPanel.ArrowType.Swap);
					builder.SetText(Strings.Get(Tutorial_Blockers_0));
					builder.SetPopupPosition(popupPosition);
					// The flashlight is 5.5 by 3.5 cells, with the remaining optional arguments
					// left at their defaults.
					builder.SetupFlashLight(targetPosition1, new Vector2(5.5f, 3.5f) * cellSize);
					builder.Show();
				});

				// Disposed immediately, before the delayed callback shows the hint.
				triggerSystem.DisposeTrigger(Tutorial_Blockers_0);
			}
			
			if (triggerSystem.IsTriggerReady(Tutorial_Blockers_1))
			{
				tutorialPanel.Hide(false);
				fieldViewController.Value.HideHintTutorial();
				// Sets SwapDenied to false, although nothing in this block sets it to true.
				fieldViewController.Value.SwapDenied = false;
				inputController.Value.ProcessedPoints = new List<Point>();
				triggerSystem.DisposeTrigger(Tutorial_Blockers_1);
				triggerSystem.ChangeBlockStatus(BlockId, Triggers.BlockStatus.FINISHED);
			}
		}
	}
}
