/*
 * Runs a three-step tutorial for combining two bonus chips: a blank panel pause, then a guided
 * swap limited to two cells, then cleanup. Each step starts from its own trigger, named from the
 * block id plus an index 0 to 2. CheckTriggersImpl tests all three on every pass, so several steps
 * can run in one call if their triggers are ready together. Each step disposes its own trigger so
 * that it does not repeat.
 */
namespace ValroNex.Tutorial
{
	using System.Collections.Generic;
	using Discord;
	using ValroNex.Match3;
	using ValroNex.Match3.View;
	using ValroNex.Triggers;
	using UnityDI;
	using UnityEngine;

	public class BonusComboBlock : TutorialBlock
	{
		private const int triggerCount = 3;
		private readonly string[] tutorialTrigger = new string[triggerCount];
		/// <summary>
		/// These are the two cells to swap. middlePoint lies halfway between them in field
		/// coordinates, so the arrow, zone and flash center on the pair.
		/// </summary>
		private readonly Point[] processPoints = {new Point(2, 4), new Point(3, 4)};
		private readonly Vector2 middlePoint = new Vector2(2.5f, 4f);
		
		[Dependency] protected Reference<Match3InputController> inputController;
		[Dependency] protected Reference<ViewController> fieldViewController;

		private Match3InputController InputController => inputController.Value;

		private ViewController ViewController => fieldViewController.Value;

		protected override void InitImpl()
		{
			BlockId = "tutorial_match3_bonus_combo";
			CheckIfActive(BlockId);

			// Trigger names are built from BlockId, so this call must come after BlockId is
			// assigned.
			InitTriggers();
		}

		private void InitTriggers()
		{
			for (int i = 0; i < triggerCount; i++)
			{
				tutorialTrigger[i] = string.Format("{0}_{1}", BlockId, i);
			}
		}

		protected override void CheckTriggersImpl()
		{
			if (triggerSystem.IsTriggerReady(tutorialTrigger[0]))
			{
				FirstIteration();
			}
			if (triggerSystem.IsTriggerReady(tutorialTrigger[1]))
			{
				SecondIteraction();
			}
			if (triggerSystem.IsTriggerReady(tutorialTrigger[2]))
			{
				Finish();
			}
		}

		private void FirstIteration()
		{
			tutorialPanel.CreateBuilder()
				.SetMode(FarmTutorialPanel.Mode.Empty)
				.SetCloseOnClick(false)
				.Show();

			// The empty panel covers the board for 2.5 seconds. The block is marked in progress
			// only after that delay ends.
			DoAfterDelay(2.5f, () =>
				{
					tutorialPanel.Hide(false);
					triggerSystem.DisposeTrigger(tutorialTrigger[0], false);
					triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
				}
			);
		}

		private void SecondIteraction()
		{
			tutorialPanel.Hide(false);

			MatchLine match = new MatchLine();
			match.Add(this.processPoints[0]);
			match.Add(this.processPoints[1]);
			this.ViewController.HideHint();
			this.ViewController.ShowHintTutorial(match);
			
			// Replaces any earlier allowed points with just the two swap cells; Finish empties the
			// list again.
			this.InputController.ProcessedPoints.Clear();
			this.InputController.ProcessedPoints.AddRange(this.processPoints);

			Vector2 showPosition = new Vector2(this.gameSize.x / 2, this.gameSize.y * 0.2f);
			var cellSize = ViewController.FieldGrid.GetMatchCellSize();
			// The zone is 1.3 by 2.5 cells scaled by cell size; with a 100-unit cell it is 130 by
			// 250.
			Vector2 interactionZoneSize = new Vector2(1.3f, 2.5f) * cellSize;
			Vector3 zonePosition = this.ViewController.FieldGrid.FieldToScreen(this.middlePoint.x, this.middlePoint.y);

			this.tutorialPanel.CreateBuilder()
				.SetMode(FarmTutorialPanel.Mode.Arrowed)
				.SetupInteractionZone(TutorialInteractionZone.Mode.Click | TutorialInteractionZone.Mode.Drag,
					zonePosition, null)
				.SetInteractionZoneSize(interactionZoneSize)
				.SetupArrow(zonePosition, 0f, FarmTutorialPanel.ArrowType.Swap)
				.SetText(Strings.Get("tutorial_match3_bonus_combo_0"))
				.SetPopupPosition(showPosition)
				.SetupFlashLight(zonePosition, interactionZoneSize, 0f)
				.Show();

			this.triggerSystem.DisposeTrigger(this.tutorialTrigger[1], false);
		}

		private void Finish()
		{
			tutorialPanel.Hide(false);
			ViewController.HideHint();
			ViewController.HideHintTutorial();
			InputController.ProcessedPoints.Clear();

			triggerSystem.DisposeTrigger(tutorialTrigger[2], false);
			triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
		}
	}
}
