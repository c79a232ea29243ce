/*
 * Reminds the player to comb while the camera is zoomed on an animal. The hand starts at the wish
 * icon slot, then swipes left and right across the screen centre over a drag zone on the slot. A
 * reminder shows only when more than two seconds have passed since the last one closed; otherwise
 * the check is rescheduled for the remaining time. Closing the panel resets the trigger and
 * parameters and stamps the time, so the reminder can repeat.
 */
using ValroNex.Farm.Camera;
using ValroNex.Triggers;
using Discord;
using UnityDI;
using UnityEngine;
using Time = UnityEngine.Time;

namespace ValroNex.Tutorial
{
	/// <summary>
	/// Напоминает пользователю о необходимости вычесать животное
	/// </summary>
	public class CombReminderBlock : TutorialBlock
	{

		private const string Tutorial_Combing_0 = "tutorial_comb_reminder";
		/// <summary>
		/// Minimum number of seconds between one reminder closing and the next one showing.
		/// </summary>
		private const float DelayFromLastTutorial = 2.0f;
		
		[Dependency]
		protected Reference<CameraController> cameraController;

		private Vector2 lowPopupPosition;
		private RectTransform wishSlot;
		/// <summary>
		/// Time.time when the last reminder closed. It starts at 0, so the first reminder needs
		/// more than two seconds of game time.
		/// </summary>
		private float lastTutorialTime;

		public CombReminderBlock()
		{
		}

		protected override void InitImpl()
		{
			BlockId = Tutorial_Combing_0;
			CheckIfActive(BlockId);

			lowPopupPosition = new Vector2(gameSize.x * 0.5f, gameSize.y * 0.1f);
		}

		protected override void CheckTriggersImpl()
		{
			if (triggerSystem.IsTriggerReady(Tutorial_Combing_0))
			{
				// When the camera is not zoomed, the method returns before the block is marked in
				// progress.
				if (!triggerSystem.GetBoolValue(TriggerBoolParameters.is_in_animal_zoom).Value)
					return;

				triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

				if (IsNecessaryTimePassed())
				{
					var animalPanel = FindObjectOfType<ValroNex.Farm.UI.AnimalPanel>();
					wishSlot = animalPanel.GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("wish_icon_slot");
					var wishSlotPosition = wishSlot.transform.position;
					var wishSlotPositionToCamera = (Vector2)mainCamera.WorldToScreenPoint(wishSlotPosition);
					// Swipe endpoints lie 100 px either side of the screen centre; on 1080x1920
					// they are (440, 960) and (640, 960), each visited three times after the slot.
					var startMovingPoint = new Vector2(gameSize.x/2 - 100, gameSize.y/2);
					var endMovingPoint = new Vector2(gameSize.x/2 + 100, gameSize.y / 2);

					var fingerAnimationPositions = new[]
					{
						wishSlotPositionToCamera, startMovingPoint, 
						endMovingPoint, startMovingPoint, endMovingPoint,
						startMovingPoint, endMovingPoint
					};

					var builder = tutorialPanel.CreateBuilder();
					builder
						.SetMode(FarmTutorialPanel.Mode.Empty)
						.SetCloseOnClick(false)
						.SetHandAnimation(fingerAnimationPositions, 3f)
						.SetDisableInputCooldown(0.25f)
						.SetPopupPosition(lowPopupPosition)
						.SetupInteractionZone(TutorialInteractionZone.Mode.Drag, wishSlotPositionToCamera, null)
						.SetInteractionZoneSize(new Vector2(410, 410))
						.SetOnClose(Reset)
						.SetCloseOnInteraction(true)
						.Show();

					triggerSystem.DisposeTrigger(Tutorial_Combing_0);
				}
				else
				{
					// Remaining wait, e.g. closed at 10.0 s and now 11.2 s gives 2.0 - 1.2 = 0.8 s
					// before the retry.
					var timeDifference = DelayFromLastTutorial - (Time.time - lastTutorialTime);
					Debug.Log("IsNecessaryTimeNotPassed " + timeDifference);
					// The retry re-enters CheckTriggersImpl, so the trigger and zoom checks run
					// again before anything is shown.
					DoAfterDelay(timeDifference, () => CheckTriggersImpl());
				}
			}
		}

		private bool IsNecessaryTimePassed()
		{
			return Time.time - lastTutorialTime > DelayFromLastTutorial;
		}

		private void Reset()
		{
			// The trigger is reset here rather than disposed, which lets the reminder fire again;
			// reminder_can_be_shown is also set to false.
			triggerSystem.ResetTrigger(Tutorial_Combing_0);
			triggerSystem.SetIntParameter(TriggerIntParameters.time_since_last_interaction, 0);
			triggerSystem.SetBoolParameter(TriggerBoolParameters.reminder_can_be_shown, false);
			lastTutorialTime = Time.time;
		}
	}
}
