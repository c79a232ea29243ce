/*
 * Shows a one-step tutorial about bushes. When its trigger is ready, input is switched off and the
 * block is marked in progress. After two seconds input returns, and a tap-to-close panel
 * highlights a board area. Closing the panel disposes the trigger and finishes the block.
 */
namespace ValroNex.Tutorial
{
	using System;
	using Discord;
	using ValroNex.Match3;
	using ValroNex.Match3.View;
	using ValroNex.Triggers;
	using UnityDI;
	using UnityEngine;

	public class BushBlock : TutorialBlock
	{
		private string trigger;
		private float delay;
		
		[Dependency] private Reference<Match3InputController> inputCtrlRef;
		[Dependency] private Reference<ViewController> viewCtrlRef;
		[Dependency] private IMatch3Controller match3Controller;

		private Match3InputController InputCtrl => this.inputCtrlRef.Value;

		private ViewController ViewCtrl => this.viewCtrlRef.Value;

		protected override void InitImpl()
		{
			this.BlockId = "tutorial_match3_bush";
			this.trigger = this.BlockId + "_0";
			this.delay = 2f;

			this.CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			if (this.triggerSystem.IsTriggerReady(this.trigger))
			{
				// Input stays off until ShowTutorial runs after the delay, so the player cannot
				// move during it.
				this.InputCtrl.AllowedInput = false;
				this.triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

				DoAfterDelay(this.delay, this.ShowTutorial);
			}
		}

		private void ShowTutorial()
		{
			this.InputCtrl.AllowedInput = true;
			
			Vector2 arrow;
			float x, y;
			// The highlight center and size depend on the level type. Any other type throws, so
			// this block must only trigger on default or snow adventure levels.
			switch (match3Controller.StartedLevel.Type)
			{
				case LevelType.Default:
					arrow = new Vector2(7.5f, 3.5f);
					x = 7f;
					y = 4f;
					break;
				case LevelType.SnowAdventureEvent:
					arrow = new Vector2(1.5f, 1.5f);
					x = 8f;
					y = 0f;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			
			Vector2 showPosition = new Vector2(gameSize.x / 2, this.gameSize.y * 0.5f);
			float cellSize = ViewCtrl.FieldGrid.GetMatchCellSize();
			// The arrow value holds the highlight size in cells and is multiplied by cell size
			// below; on a default level the highlight is 7.5 by 3.5 cells, centered on field point
			// (7, 4).
			var cellScreenPos = ViewCtrl.FieldGrid.FieldToScreen(x, y);

			this.tutorialPanel.CreateBuilder()
				.SetMode(FarmTutorialPanel.Mode.Simple)
				.SetText(Strings.Get(this.BlockId))
				.SetPopupPosition(showPosition)
				.SetDogAnimationType(DogUIPreview.GreetingAnimations.Random)
				.SetupFlashLight(cellScreenPos, arrow * cellSize)
				.SetCloseOnClick(true)
				.SetTapToContinue(true)
				.SetOnClose(this.OnClose)
				.Show();
		}

		private void OnClose()
		{
			this.tutorialPanel.Hide();
			this.triggerSystem.DisposeTrigger(this.trigger, false);
			this.triggerSystem.ChangeBlockStatus(this.BlockId, BlockStatus.FINISHED);
		}
	}
}
