/*
 * Guides the player through the first building-chain quest in three trigger-driven stages, and
 * every CheckTriggersImpl call tests all of them. The start stage marks the block in progress and
 * queues a TutorialBlockEvent whose condition is the IsBlockFinished flag. Step 0 shows a
 * tap-to-continue text popup whose close notifies the trigger system. Step 1 points an empty panel
 * at the confirm button of the open quest window and marks the block finished when that button is
 * clicked. Each stage disposes its trigger before acting, so it runs once per trigger firing.
 */
using Discord;
using ValroNex.Farm;
using ValroNex.Farm.UI;
using ValroNex.FarmQuests;
using ValroNex.Triggers;
using ValroNex.UI;
using ValroNex.UI.AttentionCatching;
using UnityDI;
using UnityEngine;

namespace ValroNex.Tutorial
{
	/// <summary>
	/// Блок с туториалом по покупке первой цепочки построек
	/// </summary>
	public class BuildingQuestBlock : TutorialBlock
	{
		private const string Tutorial_FarmQuest_Start = "tutorial_farm_quest_building_start";
		private const string Tutorial_FarmQuest_0 = "tutorial_farm_quest_building_0";
		private const string Tutorial_FarmQuest_1 = "tutorial_farm_quest_building_1";

		[Dependency]
		private Reference<FarmViewEventQueue> farmViewEvents;
		[Dependency]
		private Reference<FarmPanel> farmPanel;

		public BuildingQuestBlock()
		{
		}

		protected override void InitImpl()
		{
			BlockId = "tutorial_farm_quest_building";
			CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			CheckStart();
			CheckStep0();
			CheckStep1();
		}

		private void CheckStart()
		{
			if (!triggerSystem.IsTriggerReady(Tutorial_FarmQuest_Start)) return;

			triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
			triggerSystem.DisposeTrigger(Tutorial_FarmQuest_Start);
			// The lambda reads IsBlockFinished each time it is evaluated rather than capturing the
			// value it has now.
			farmViewEvents.Value.AddEvent(new TutorialBlockEvent(11, () => IsBlockFinished));
		}

		private void CheckStep0()
		{
			if (!triggerSystem.IsTriggerReady(Tutorial_FarmQuest_0)) return;

			triggerSystem.DisposeTrigger(Tutorial_FarmQuest_0);
			// ShowEmptyBuilder runs before the half-second delay; Step0 then clears the panel and
			// builds the real popup.
			ShowEmptyBuilder();
			DoAfterDelay(0.5f, Step0);
		}

		private void Step0()
		{
			var popupPosition = GetDefaultPopupPosition();

			ClearTutorialPanel();

			// Closing this popup, by click or by interaction, notifies dispose_complete to the
			// trigger system.
			tutorialPanel.CreateBuilder()
				.SetMode(FarmTutorialPanel.Mode.Simple)
				.SetPopupPosition(popupPosition)
				.SetCloseOnInteraction(true)
				.SetText(Strings.Get(Tutorial_FarmQuest_0))
				.SetCloseOnClick(true)
				.SetTapToContinue(true, 0f)
				.SetOnClose(() => { triggerSystem.NotifyEventHappened(TriggerEvents.dispose_complete); })
				.Show();
		}

		private void CheckStep1()
		{
			if (!triggerSystem.IsTriggerReady(Tutorial_FarmQuest_1)) return;

			triggerSystem.DisposeTrigger(Tutorial_FarmQuest_1);
			DoAfterDelay(0.5f, Step1);
		}

		private void Step1()
		{
			ClearTutorialPanel();
			ShowEmptyBuilder();
			tutorialPanel.Hide(true);

			var questWindow = FindObjectOfType<FarmQuestsWindow>();

			// Without a quest window the step stops here: the panel stays hidden and the block
			// stays in progress.
			if (questWindow == null) return;

			var confirmButtonRect = questWindow.ConfirmButton.GetComponent<RectTransform>();

			var worldCenter = Camera.main.WorldToScreenPoint(confirmButtonRect.position);

			// The confirm button's attention animation plays while the click zone, sized to the
			// button's rect, waits for the tap.
			questWindow.ConfirmButton.GetComponent<AttentionCatcher>().PlayAnimation();

			// FINISHED is set from the click callback, not when the panel is built.
			tutorialPanel.CreateBuilder()
				.SetMode(FarmTutorialPanel.Mode.Empty)
				.SetupInteractionZone(TutorialInteractionZone.Mode.Click, worldCenter, questWindow.ConfirmButton.gameObject)
				.SetInteractionZoneSize(confirmButtonRect.rect.size)
				.SetCloseOnClick(true)
				.SetCloseOnInteraction(true)
				.SetDogAnimationType(DogUIPreview.GreetingAnimations.Barks)
				.SetOnClick(() => triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED))
				.Show();
		}
	}
}
