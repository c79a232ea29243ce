/*
 * Shows a single guided swap for the bank butterfly and then removes it. The first trigger puts up
 * an empty panel, marks the block IN_PROGRESS and, after 2.5 s, shows the swap hint with an arrow,
 * an interaction zone and a flashlight. The second trigger hides the panel and hint, empties
 * ProcessedPoints and marks the block FINISHED.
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
	public class Match3BankButterfly : TutorialBlock
	{
		private const string Tutorial_0_0 = "tutorial_match3_bank_butterfly_0";
		private const string Tutorial_0_1 = "tutorial_match3_bank_butterfly_1";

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
			BlockId = "tutorial_match3_bank_butterfly";
			CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			if (triggerSystem.IsTriggerReady(Tutorial_0_0))
			{
				triggerSystem.ChangeBlockStatus(BlockId, Triggers.BlockStatus.IN_PROGRESS);
				
				var b = tutorialPanel.CreateBuilder().SetMode(FarmTutorialPanel.Mode.Empty).SetCloseOnClick(false);
				b.Show();

				// The empty panel stays up for the 2.5 s wait; the trigger below is disposed right
				// away, before this callback runs.
				DoAfterDelay(2.5f, () => {
					tutorialPanel.Hide(false);
					
					var match = new MatchLine {
						new Point(2, 0),
						new Point(3, 1),
						new Point(4, 0)
					};
					FieldViewController.HideHint();
					FieldViewController.ShowHintTutorial(match);
					// The allowed pair is (3,0) and (3,1); the arrow, zone and flashlight all use
					// the single point FieldToScreen(3.1, 0.6).
					InputController.ProcessedPoints = new List<Point> {
						new Point(3, 0),
						new Point(3, 1)
					};
					
					var popupPosition = new Vector2(gameSize.x / 2, gameSize.y * 0.25f);
					// No Vector2 cast here; the FieldToScreen result is passed as is to each
					// builder call.
					var targetPosition = FieldViewController.FieldGrid.FieldToScreen(3.1f, 0.6f);
					
					var builder = tutorialPanel.CreateBuilder();
					var cellSize = Tools.GetMatchCellSize(fieldViewController.Value.FieldGrid);

					builder.SetMode(FarmTutorialPanel.Mode.Arrowed);
					builder.SetupInteractionZone(TutorialInteractionZone.Mode.Click | TutorialInteractionZone.Mode.Drag, targetPosition);
					builder.SetInteractionZoneSize(new Vector2(170, 80));
					builder.SetupArrow(targetPosition, -90, FarmTutorialPanel.ArrowType.Swap);
					builder.SetText(Strings.Get(Tutorial_0_0));
					builder.SetPopupPosition(popupPosition);
					// The flashlight is 2 by 3 cells, scaled by the cell size.
					builder.SetupFlashLight(targetPosition, new Vector2(2f, 3f) * cellSize, 0, FlashLightType.Match3);
					builder.Show();
				});

				triggerSystem.DisposeTrigger(Tutorial_0_0);
			}
			
			if (triggerSystem.IsTriggerReady(Tutorial_0_1))
			{
				tutorialPanel.Hide(false);
				FieldViewController.HideHintTutorial();
				// Replaced with a new empty list; SwapDenied is not changed in this block.
				InputController.ProcessedPoints = new List<Point>();
				triggerSystem.DisposeTrigger(Tutorial_0_1);
				triggerSystem.ChangeBlockStatus(BlockId, Triggers.BlockStatus.FINISHED);
			}
		}
	}
}
