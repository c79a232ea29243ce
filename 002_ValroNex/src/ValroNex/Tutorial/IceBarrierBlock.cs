/*
 * Runs a one-step ice barrier tutorial whose content depends on the started level type. When the
 * single trigger (BlockId plus "_0") is ready, input is switched off behind an empty panel. After
 * 2.5 s, ShowTutorial picks either the default-level swap hint or the snow-adventure highlight.
 * Both popups close through OnClose, which clears the hint and ProcessedPoints, disposes the
 * trigger and marks the block FINISHED.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Discord;
using ValroNex.Match3;
using ValroNex.Match3.View;
using UnityDI;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace ValroNex.Tutorial
{
	public class IceBarrierBlock : TutorialBlock
	{
		/// <summary>
		/// Built in InitImpl as "tutorial_match3_ice_0"; only OnClose disposes it.
		/// </summary>
		private string trigger;
		private float delay;

		[Dependency]
		private Reference<Match3InputController> inputCtrlRef;
		[Dependency]
		private Reference<ViewController> viewCtrlRef;
		[Dependency]
		private IMatch3Controller match3Ctrl;

		private Match3InputController InputCtrl
		{
			get { return inputCtrlRef.Value; }
		}
		private ViewController ViewCtrl
		{
			get { return viewCtrlRef.Value; }
		}

		protected override void InitImpl()
		{
			BlockId = "tutorial_match3_ice";
			trigger = BlockId + "_0";
			delay = 2.5f;
			
			CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			// IN_PROGRESS is set here, while FINISHED and disposal happen only in OnClose.
			if (triggerSystem.IsTriggerReady(trigger))
			{
				EmptyBuilder();
				// Input stays off for the whole delay, and each ShowTutorial branch turns it back
				// on.
				InputCtrl.AllowedInput = false;
				triggerSystem.ChangeBlockStatus(BlockId, Triggers.BlockStatus.IN_PROGRESS);
				DoAfterDelay(delay, ShowTutorial);
			}
		}

		private void ShowTutorial()
		{
			// For a level type other than these two, neither branch runs, so input is left off.
			switch (match3Ctrl.StartedLevel.Type)
			{
				case LevelType.SnowAdventureEvent:
					SnowAdventureTutorial();
					break;
				case LevelType.Default:
					Tutorial();
					break;
			}
		}

		private void Tutorial()
		{
			tutorialPanel.Hide();
			InputCtrl.AllowedInput = true;
			
			var match = new MatchLine(
				Point.Default,
				new Point(4, 4), 
				new Point(5, 5), 
				new Point(6, 4)
			);
			ViewCtrl.HideHint();
			ViewCtrl.ShowHintTutorial(match);
			// The allowed pair (5,4) and (5,5) has midpoint (5, 4.5), which FieldToScreen converts
			// for both the arrow and the interaction zone.
			InputCtrl.ProcessedPoints = new List<Point> {
				new Point(5, 4), 
				new Point(5, 5)
			};

			var popupPosition = new Vector2(gameSize.x / 2, gameSize.y * 0.55f);
			var targetPosition0 = (Vector2) ViewCtrl.FieldGrid.FieldToScreen(5f, 4.5f);
			var targetPosition1 = targetPosition0;
			var cellSize = Tools.GetMatchCellSize(ViewCtrl.FieldGrid);

			// Closing on interaction with the zone, not on a click, is what ends this popup and
			// runs OnClose; the flashlight is 2.1 by 3.1 cells.
			var builder = tutorialPanel.CreateBuilder()
				.SetMode(FarmTutorialPanel.Mode.Arrowed)
				.SetupInteractionZone(TutorialInteractionZone.Mode.Click | TutorialInteractionZone.Mode.Drag, targetPosition1, null)
				.SetInteractionZoneSize(new Vector2(170, 80))
				.SetupArrow(targetPosition0, -90f, FarmTutorialPanel.ArrowType.Swap)
				.SetText(Strings.Get(BlockId))
				.SetPopupPosition(popupPosition)
				.SetDogAnimationType(DogUIPreview.GreetingAnimations.Barks)
				.SetCloseOnClick(false)
				.SetupFlashLight(targetPosition0, new Vector2(2.1f, 3.1f) * cellSize, 0, FlashLightType.Match3)
				.SetCloseOnInteraction(true)
				.SetOnClose(OnClose);
			builder.Show();
		}

		private void SnowAdventureTutorial()
		{
			tutorialPanel.Hide();
			InputCtrl.AllowedInput = true;
			
			ViewCtrl.HideHint();

			var popupPosition = new Vector2(gameSize.x / 2, gameSize.y * 0.55f);
			// The snow variant sets no interaction zone, arrow or ProcessedPoints; it highlights
			// cell (8,4) with a 1.4 by 1.4 cell flashlight and closes on click.
			var targetPosition = (Vector2) ViewCtrl.FieldGrid.FieldToScreen(8, 4);
			var cellSize = Tools.GetMatchCellSize(ViewCtrl.FieldGrid);
			var builder = tutorialPanel.CreateBuilder()
				.SetMode(FarmTutorialPanel.Mode.Arrowed)
				.SetCloseOnClick(true)
				.SetText(Strings.Get(BlockId))
				.SetPopupPosition(popupPosition)
				.SetDogAnimationType(DogUIPreview.GreetingAnimations.Barks)
				.SetCloseOnClick(true)
				.SetupFlashLight(targetPosition, new Vector2(1.4f, 1.4f) * cellSize, 0, FlashLightType.Default)
				.SetOnClose(OnClose);
			builder.Show();
		}

		private void OnClose()
		{
			ViewCtrl.HideHintTutorial();
			// Clears the existing list in place; in the snow branch it is whatever list the
			// controller already holds.
			InputCtrl.ProcessedPoints.Clear();
			tutorialPanel.Hide();
			triggerSystem.DisposeTrigger(trigger);
			triggerSystem.ChangeBlockStatus(BlockId, Triggers.BlockStatus.FINISHED);
		}

		/// <summary>
		/// A placeholder panel with both click and interaction closing off, shown while the delayed
		/// step waits.
		/// </summary>
		private void EmptyBuilder()
		{
			tutorialPanel
				.CreateBuilder()
				.SetMode(FarmTutorialPanel.Mode.Empty)
				.SetCloseOnClick(false)
				.SetCloseOnInteraction(false)
				.Show();
		}
	}
}
