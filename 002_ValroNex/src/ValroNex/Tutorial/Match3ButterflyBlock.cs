/*
 * Guides one swap for the butterfly and then removes the guidance. The first trigger marks the
 * block IN_PROGRESS, shows an empty panel and, after 1.7 s, shows a four-cell hint with an arrow,
 * an interaction zone and a square-type flashlight. The second trigger hides the panel and hint,
 * clears SwapDenied, empties ProcessedPoints and marks the block FINISHED.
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
	public class Match3ButterflyBlock : TutorialBlock
	{
		/// <summary>
		/// These names are trigger ids only; the hint text is read from the separate key
		/// "tutorial_match3_butterfly_0".
		/// </summary>
		private const string Tutorial_Butterfly_0 = "tutorial_butterfly_0";
		private const string Tutorial_Butterfly_1 = "tutorial_butterfly_1";

		[Dependency]
		protected Reference<Match3InputController> inputController;
		
		[Dependency]
		protected Reference<ViewController> fieldViewController;
		
		protected override void InitImpl()
		{
			BlockId = "tutorial_butterfly";
			CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			if (triggerSystem.IsTriggerReady(Tutorial_Butterfly_0))
			{
				triggerSystem.ChangeBlockStatus(BlockId, Triggers.BlockStatus.IN_PROGRESS);
				
				var b = tutorialPanel.CreateBuilder().SetMode(FarmTutorialPanel.Mode.Empty).SetCloseOnClick(false);
				b.Show();

				DoAfterDelay(1.7f, () => {
					tutorialPanel.Hide(false);
					
					// The hint marks four cells, two of them in column 2 at rows 3 and 4.
					var match = new MatchLine {
						new Point(0, 4),
						new Point(1, 3),
						new Point(2, 4),
						new Point(2, 3)
					};
					fieldViewController.Value.HideHint();
					fieldViewController.Value.ShowHintTutorial(match);
					// The allowed pair (0,4) and (1,4) has midpoint (0.5, 4), where the arrow goes
					// with a rotation of 0.
					inputController.Value.ProcessedPoints = new List<Point> {
						new Point(0, 4),
						new Point(1, 4)
					};
					
					var popupPosition = new Vector2(gameSize.x / 2, gameSize.y * 0.25f);
					var targetPosition0 = (Vector2) fieldViewController.Value.FieldGrid.FieldToScreen(0.5f, 4f);
					// The flashlight and zone centre on (1, 3.5), between rows 3 and 4 of column
					// 1.
					var targetPosition1 = (Vector2) fieldViewController.Value.FieldGrid.FieldToScreen(1f, 3.5f);
					var targetPosition2 = (Vector2) fieldViewController.Value.FieldGrid.FieldToScreen(1f, 3.5f);
					
					var builder = tutorialPanel.CreateBuilder();
					var cellSize = Tools.GetMatchCellSize(fieldViewController.Value.FieldGrid);
					
					builder.SetMode(FarmTutorialPanel.Mode.Arrowed);
					builder.SetupInteractionZone(TutorialInteractionZone.Mode.Click | TutorialInteractionZone.Mode.Drag, targetPosition2);
					builder.SetInteractionZoneSize(new Vector2(200, 200));
					builder.SetupArrow(targetPosition0, 0, FarmTutorialPanel.ArrowType.Swap);
					builder.SetText(Strings.Get("tutorial_match3_butterfly_0"));
					builder.SetPopupPosition(popupPosition);
					// A MatchSquare flashlight of 2 by 3 cells, scaled by the cell size.
					builder.SetupFlashLight(targetPosition1, new Vector2(2f, 3f) * cellSize, 0, FlashLightType.MatchSquare);
					builder.Show();
				});

				// Disposed at once, before the delayed callback runs.
				triggerSystem.DisposeTrigger(Tutorial_Butterfly_0);
			}
			
			if (triggerSystem.IsTriggerReady(Tutorial_Butterfly_1))
			{
				tutorialPanel.Hide(false);
				fieldViewController.Value.HideHintTutorial();
				// Clears SwapDenied, although this block never sets it to true.
				fieldViewController.Value.SwapDenied = false;
				inputController.Value.ProcessedPoints = new List<Point>();
				triggerSystem.DisposeTrigger(Tutorial_Butterfly_1);
				triggerSystem.ChangeBlockStatus(BlockId, Triggers.BlockStatus.FINISHED);
			}
		}
	}
}
