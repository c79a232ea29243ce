/*
 * Teaches the fence obstacle with one guided swap. On its trigger, input is switched off and the
 * block is marked in progress. After 2.5 seconds input returns, a hint marks cells (3, 4) and (4,
 * 4), only those points are allowed, and an arrowed panel explains the move. The panel closes on
 * interaction, and OnClose clears the hint and the allowed points, disposes the trigger and
 * finishes the block.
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

	public class FenceObstacleBlock : TutorialBlock
	{
		private string trigger;
		private float delay;
		
		[Dependency] private Reference<Match3InputController> inputCtrlRef;
		[Dependency] private Reference<ViewController> viewCtrlRef;

		private Match3InputController InputCtrl => this.inputCtrlRef.Value;

		private ViewController ViewCtrl => this.viewCtrlRef.Value;

		protected override void InitImpl()
		{
			BlockId = "tutorial_match3_fence";
			this.trigger = BlockId + "_0";
			this.delay = 2.5f;
			
			this.CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			if (this.triggerSystem.IsTriggerReady(this.trigger))
			{
				this.InputCtrl.AllowedInput = false;
				this.triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

				DoAfterDelay(this.delay, this.Tutorial);
			}
		}

		private void Tutorial()
		{
			this.InputCtrl.AllowedInput = true;

			MatchLine match = new MatchLine(Point.Default, new [] { new Point(3, 4), new Point(4, 4) });
			ViewCtrl.HideHint();
			ViewCtrl.ShowHintTutorial(match);
			// Assigns a new list rather than clearing the existing one; OnClose empties it again,
			// so later moves are not limited to these two cells.
			this.InputCtrl.ProcessedPoints = new List<Point> {new Point(3, 4), new Point(4, 4)};

			Vector2 showPosition = new Vector2(gameSize.x / 2f, this.gameSize.y * 0.25f);
			// Field x 3.5 lies midway between the two cells, so the arrow, zone and flash share
			// that center.
			Vector3 interactionPosition = ViewCtrl.FieldGrid.FieldToScreen(3.5f, 4f);
			Vector3 arrowPosition =  interactionPosition;
			var cellSize = ViewCtrl.FieldGrid.GetMatchCellSize();

			// The interaction zone has a fixed size of 170 by 80, while the flash scales 1.5 by
			// 2.5 with cell size.
			this.tutorialPanel.CreateBuilder()
				.SetMode(FarmTutorialPanel.Mode.Arrowed)
				.SetupInteractionZone(TutorialInteractionZone.Mode.Click | TutorialInteractionZone.Mode.Drag,
					interactionPosition, null)
				.SetInteractionZoneSize(new Vector2(170f, 80f))
				.SetupArrow(arrowPosition, 0f, FarmTutorialPanel.ArrowType.Swap)
				.SetText(Strings.Get(this.BlockId))
				.SetPopupPosition(showPosition)
				.SetDogAnimationType(DogUIPreview.GreetingAnimations.Random)
				.SetupFlashLight(interactionPosition, new Vector2(1.5f, 2.5f) * cellSize)
				.SetCloseOnInteraction(true)
				.SetOnClose(OnClose)
				.Show();
		}

		private void OnClose()
		{
			this.ViewCtrl.HideHintTutorial();
			this.InputCtrl.ProcessedPoints.Clear();
			
			this.tutorialPanel.Hide();
			this.triggerSystem.DisposeTrigger(this.trigger, false);
			this.triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
		}
	}
}
