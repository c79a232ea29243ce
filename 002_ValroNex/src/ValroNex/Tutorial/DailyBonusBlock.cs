/*
 * Points a tapping hand at the current daily bonus toy once its trigger is ready, with a 410x410
 * click zone around the toy's screen position. A tap on the zone calls the daily bonus panel's
 * Throw, and the panel closes on interaction. The trigger is disposed and the block finished in
 * the same call that shows the hand.
 */
using ValroNex.Farm;
using ValroNex.Farm.DailyBonus;
using ValroNex.Triggers;
using UnityDI;
using UnityEngine;

namespace ValroNex.Tutorial
{
	/// <summary>
	/// Блок с туториалом по ежедневным бонусам
	/// </summary>
	public class DailyBonusBlock : TutorialBlock
	{
		private const string Tutorial_0 = "daily_bonus_block_0";

		public DailyBonusBlock()
		{
		}

		protected override void InitImpl()
		{
			BlockId = "daily_bonus_block";
			CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			if (triggerSystem.IsTriggerReady(Tutorial_0))
			{
				triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
				triggerSystem.DisposeTrigger(Tutorial_0);

				var dailyBonusView = FindObjectOfType<DailyBonusView>();

				var currentBonusToyTransform = dailyBonusView.CurrentToy.InteractionObject.transform;
				var worldPosition = currentBonusToyTransform.position;
				// The Vector3 screen point is narrowed to Vector2 when placed in the array,
				// dropping the depth.
				var screenPosition = mainCamera.WorldToScreenPoint(worldPosition);

				var touchPositions = new Vector2[]
				{
					screenPosition, screenPosition
				};
				// The DailyBonusPanel lookup runs while the builder is set up, not at tap time, so
				// Throw is bound to the panel found now.
				var builder = tutorialPanel.CreateBuilder();
				builder
					.SetMode(FarmTutorialPanel.Mode.Empty)
					.SetCloseOnClick(false)
					.SetHandAnimation(touchPositions, 0f)
					.SetCloseOnInteraction(true)
					.SetDisableInputCooldown(.15f)
					.SetupInteractionZone(TutorialInteractionZone.Mode.Click, screenPosition, null)
					.SetInteractionZoneSize(new Vector2(410, 410))
					.SetOnClick(FindObjectOfType<Farm.UI.DailyBonusPanel>().Throw)
					.Show();

				triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
			}
		}
	}
}
