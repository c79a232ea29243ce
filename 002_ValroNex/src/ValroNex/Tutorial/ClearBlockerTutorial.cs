/*
 * Shows a text popup about clearing a building zone. Clicking it opens ClearBlockerWindow for the
 * cheapest blocker type, read from a trigger string parameter. The trigger is disposed and the
 * block finished right after the popup is shown, so the click handler runs when the block is
 * already finished.
 */
using System;
using ValroNex.Farm.Info;
using ValroNex.Triggers;
using ValroNex.UI;
using UnityDI;
using UnityEngine;

namespace ValroNex.Tutorial
{
	/// <summary>
	/// Блок с туториалом по расчистке строительной зоны
	/// </summary>
	public class ClearBlockerTutorial : TutorialBlock
	{
		private const string Tutorial_ClearBlocker_0 = "tutorial_clear_blocker_0";

		[Dependency]
		protected UiManager uiManager;

		public ClearBlockerTutorial()
		{
		}

		protected override void InitImpl()
		{
			BlockId = "tutorial_clear_blocker";
			CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			if (triggerSystem.IsTriggerReady(Tutorial_ClearBlocker_0))
			{
				triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

				// The popup is centred horizontally at 70% of the game height; 1080x1920 gives
				// (540, 1344).
				var popupPosition = new Vector2(gameSize.x / 2, gameSize.y * 0.7f);
				var builder = tutorialPanel.CreateBuilder();
				builder.SetMode(FarmTutorialPanel.Mode.Simple)
					.SetPopupPosition(popupPosition)
					.SetText(Strings.Get(Tutorial_ClearBlocker_0))
					.SetCloseOnClick(true)
					.SetOnClick(() =>
					{
						tutorialPanel.Hide(true);
						var stringBuildingType = triggerSystem.GetStringValue(TriggerStringParameters.cheapest_blocker_type);
						var cheapestBlocker = BuildingType.Undefined;

						// A null string leaves Undefined, and no window opens. A string that names
						// no BuildingType member makes Enum.Parse throw an ArgumentException.
						if (stringBuildingType != null)
						{
							cheapestBlocker = (BuildingType) Enum.Parse(typeof(BuildingType), stringBuildingType);
						}

						if (cheapestBlocker != BuildingType.Undefined)
						{
							uiManager.ShowDialogWindow("ClearBlockerWindow", new WindowOptions()
							{
								Data = cheapestBlocker,
								IsTransparentBlackout = true,
								CloseOnClick = true
							});
						}
					}).Show();

				triggerSystem.DisposeTrigger(Tutorial_ClearBlocker_0);
				triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
			}
		}
	}
}
