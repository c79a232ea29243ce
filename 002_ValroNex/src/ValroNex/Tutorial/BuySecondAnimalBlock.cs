/*
 * Walks the player through buying a second animal in three trigger stages that share the
 * IsBlockFinished flag. The start stage clears the flag, stops camera movement and queues a farm
 * view event whose condition reads the flag. The next stage unlocks the farm panel and shows the
 * shop button. After one second it points an arrow and a text popup at the button and turns on the
 * button's unlock animation. The last stage waits one second, marks the block finished, then
 * points a tapping hand at the buy button of the first shop entry that is not hard-locked; closing
 * that panel sets the flag back to true.
 */
using Discord;
using ValroNex.Farm;
using ValroNex.Farm.Camera;
using ValroNex.Farm.Shop;
using ValroNex.Farm.UI;
using ValroNex.Triggers;
using ValroNex.UI;
using UnityDI;
using UnityEngine;

namespace ValroNex.Tutorial
{
	public class BuySecondAnimalBlock : TutorialBlock
	{
		private const string Tutorial_FirstMatch3_Start = "tutorial_buy_second_animal_start";
		private const string Tutorial_FirstMatch3_0 = "tutorial_buy_second_animal_0";
		private const string Tutorial_FirstMatch3_1 = "tutorial_buy_second_animal_1";

		[Dependency]
		protected Reference<FarmPanel> farmPanel;
		[Dependency]
		protected Reference<ShopPanel> shopPanel;
		[Dependency]
		protected Reference<CameraController> cameraController;
		[Dependency]
		protected Reference<FarmViewEventQueue> eventQueue;

		public BuySecondAnimalBlock()
		{
		}

		protected override void InitImpl()
		{
			BlockId = "tutorial_buy_second_animal";
			CheckIfActive(BlockId);
		}

		/// <summary>
		/// Builds an empty panel that neither closes on click nor on interaction, used to hold the
		/// screen while a delayed step waits.
		/// </summary>
		void ShowEmptyBuilder()
		{
			tutorialPanel.CreateBuilder()
				.SetMode(FarmTutorialPanel.Mode.Empty)
				.SetCloseOnClick(false)
				.SetCloseOnInteraction(false)
				.Show();
		}

		protected override void CheckTriggersImpl()
		{
			if (triggerSystem.IsTriggerReady(Tutorial_FirstMatch3_Start))
			{
				triggerSystem.DisposeTrigger(Tutorial_FirstMatch3_Start);
				IsBlockFinished = false;
				cameraController.Value.ForceStopMovement();
				// The queued event's condition reads IsBlockFinished lazily, so it turns true once
				// the last stage's panel closes and sets the flag.
				eventQueue.Value.AddEvent(new TutorialBlockEvent(12, () => IsBlockFinished));
			}

			if (triggerSystem.IsTriggerReady(Tutorial_FirstMatch3_0))
			{
				triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
				triggerSystem.DisposeTrigger(Tutorial_FirstMatch3_0);

				// Any current panel is hidden and at once replaced by the empty one for the
				// one-second wait.
				tutorialPanel.Hide(true);

				ShowEmptyBuilder();

				DoAfterDelay(1.0f, () =>
				{
					farmPanel.Value.SetLocked(false);
					farmPanel.Value.ShopButtonElement.Show(false);
					tutorialPanel.Hide(true);

					var shopButton = farmPanel.Value.GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("shop_button");
					var shopScreenPos = (Vector2)mainCamera.WorldToScreenPoint(shopButton.position);
					var arrowScreenPos = shopScreenPos;

					// The arrow tip is offset from the button's screen position by half its width
					// and half its height, e.g. a 200x100 button at (900, 150) gives (1000, 200).
					arrowScreenPos = shopScreenPos + new Vector2(shopButton.rect.width / 2, shopButton.rect.height / 2);

					var popupPos = this.gameSize / 2f;

					var builder = tutorialPanel.CreateBuilder();
					// The ButtonUnlockAnim child is switched on for this step and switched off
					// again in the close handler below.
					var shopButtonAnim = shopButton.transform.Find("ButtonUnlockAnim").gameObject;

					shopButtonAnim.SetActive(true);

					// The interaction zone is a fixed 100x100 box at the button, and the panel
					// closes on interaction. Its close handler swaps in an empty non-closing
					// panel, so a panel remains after the shop button is pressed.
					builder.SetMode(FarmTutorialPanel.Mode.Arrowed)
						.SetupInteractionZone(TutorialInteractionZone.Mode.Click, shopScreenPos, shopButton.gameObject)
						.SetInteractionZoneSize(new Vector2(100, 100))
						.SetPopupPosition(popupPos)
						.SetCloseOnClick(false)
						.SetCloseOnInteraction(true)
						.SetText(Strings.Get("farm_tutorial_animal_buy_again"))
						.SetupArrow(arrowScreenPos, -135, FarmTutorialPanel.ArrowType.Simple)
						.SetOnClose(() =>
					{
						shopButtonAnim.SetActive(false);
						var b = tutorialPanel.CreateBuilder();
						b.SetMode(FarmTutorialPanel.Mode.Empty).SetCloseOnClick(false).SetCloseOnInteraction(false).Show();
					}).Show();
				});
			}

			if (triggerSystem.IsTriggerReady(Tutorial_FirstMatch3_1))
			{
				triggerSystem.DisposeTrigger(Tutorial_FirstMatch3_1);

				DoAfterDelay(1.0f, () =>
				{
					triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
					tutorialPanel.Hide(false);

					var shopContainer = shopPanel.Value.GetComponent<TutorialObjectContainer>();
					var shopList = shopContainer.GetObject<ListView>("shop_list_view");
					// Takes the view at the index of the first shop value whose lock status is not
					// hard-locked. Every value is cast to ShopAnimal, so the list must hold only
					// that type.
					var firstBuyButton = shopList.Views[shopList.Values.FindIndex(a => !((BaseShopController.ShopAnimal)a).LockStatus.HardLocked())];
					var arrowPosition = new Vector2(gameSize.x / 2, gameSize.y * 0.5f);
					var lastBuyButtonRect = firstBuyButton.GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("buy_button");
					var lastBuyButtonOverlayCenter = mainCamera.WorldToScreenPoint(lastBuyButtonRect.transform.position);
					// The hand target sits a quarter of the button height above its screen centre,
					// e.g. a height of 80 raises it by 20 px. The click zone stays at the exact
					// centre.
					var lastBuyButtonCenter =
						mainCamera.WorldToScreenPoint(lastBuyButtonRect.transform.position) +
						new Vector3(0, lastBuyButtonRect.rect.height / 4);

					var builder = tutorialPanel.CreateBuilder();

					// Raycasts are unlocked immediately and input is ignored for 0.25 s after
					// showing. Closing by interaction sets IsBlockFinished, which the event queued
					// in the start stage checks.
					builder.SetMode(FarmTutorialPanel.Mode.Empty)
						.SetupInteractionZone(TutorialInteractionZone.Mode.Click, lastBuyButtonOverlayCenter, lastBuyButtonRect.gameObject)
						.SetPopupPosition(arrowPosition)
						.SetCloseOnClick(false)
						.SetCloseOnInteraction(true)
						.SetHandAnimation(new Vector2[] { lastBuyButtonCenter, lastBuyButtonCenter }, 0f)
						.SetUnlockRaycastsImmediate(true)
						.SetDisableInputCooldown(0.25f)
						.SetOnClose(() =>
					{
						IsBlockFinished = true;
					}).Show();
				});
			}
		}
	}
}
