/*
 * Runs the puppy-zone building: it shows up to three puppies and a carpet according to the
 * player's level, and plays scripted reward sequences that end in the booster shop panel. A
 * booster pack counts as new when its unlock level equals ProceedLevel - 1. AnimatePuppyEnter runs
 * RunInPuppy for the first puppy whose pack is new; if no puppy's pack is new but some other pack
 * is, it runs PlayHappyAnimation; otherwise it calls onExit at once. Each sequence chains delays,
 * camera locks and tap-to-continue overlays, and the shop panel's close callback restores the
 * camera and farm panel and then calls the stored exit callback.
 */
using System;
using Discord;
using ValroNex.Farm.Camera;
using ValroNex.Farm.Info;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Farm.UI;
using ValroNex.Match3.Boosters;
using ValroNex.Match3.Boosters.BoostersPack;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Saga;
using ValroNex.Tutorial;
using ValroNex.UI;
using UnityDI;
using UnityEngine;
using ValroNex.Farm.Terrain;

namespace ValroNex.Farm.MapObjects.Buildings
{
	public class PuppyZoneView : BuildingView
	{
		[Dependency]
		protected Reference<CameraController> cameraController;

		[Dependency]
		protected Reference<FarmPanel> farmPanel;

		[Dependency]
		protected Reference<BoosterShopPanel> boosterShopPanel;

		[Dependency]
		protected BoosterShop boosterShop;

		[Dependency]
		protected SagaInfo sagaInfo;

		[Dependency]
		protected Reference<EventInterceptionOverlay> eventInterceptionOverlay;

		[Dependency]
		protected Reference<ScreenSpaceAnimalDialog> animalDialog;

		[Dependency]
		protected Reference<FarmTutorialPanel> tutorialPanel;

		/// <summary>
		/// Booster pack tied to each puppy; the first one also decides whether the carpet is shown.
		/// </summary>
		[SerializeField]
		BoosterPackType FirstPuppyBooster;

		[SerializeField]
		BoosterPackType SecondPuppyBooster;

		[SerializeField]
		BoosterPackType ThirdPuppyBooster;

		/// <summary>
		/// Set in Activate, so Activate must run before any reward sequence; the cast gives null if
		/// Graphics is not a PuppyZoneGraphics.
		/// </summary>
		PuppyZoneGraphics      puppyGraphics;
		GameObject carpet;

		[Dependency]
		protected Reference<TerrainInputHandler> terrainInputHandler;

		[Dependency]
		protected Reference<FarmZoomHandler> farmViewZoom;

		[Dependency]
		protected Reference<FarmViewIndicatorsHandler> farmViewIndicators;

		BoosterRewardSequence.Item currentRewardItem;

		/// <summary>
		/// Kept in a field because the sequences invoke it from delayed callbacks; a later
		/// AnimatePuppyEnter call replaces it.
		/// </summary>
		Action onExitCallback;

		/// <summary>
		/// Example: at ProceedLevel 12, this is true if any of the three puppies' packs has
		/// UnlockLevel 11.
		/// </summary>
		public bool HasNewBooster
		{
			get
			{
				return IsNewBooster(FirstPuppyBooster) || IsNewBooster(SecondPuppyBooster) || IsNewBooster(ThirdPuppyBooster);
			}
		}

		public override void Activate(BuildingController controller)
		{
			base.Activate(controller);

			puppyGraphics = Graphics as PuppyZoneGraphics;

			CheckIfActive(puppyGraphics.Puppy1.gameObject, FirstPuppyBooster);
			CheckIfActive(puppyGraphics.Puppy2.gameObject, SecondPuppyBooster);
			CheckIfActive(puppyGraphics.Puppy3.gameObject, ThirdPuppyBooster);
			
			CheckIfActive(puppyGraphics.Carpet, FirstPuppyBooster);

			puppyGraphics.Puppy1.SwitchToStatic();
			puppyGraphics.Puppy2.SwitchToStatic();
			puppyGraphics.Puppy3.SwitchToStatic();

			// These handlers are added on each Activate call, and they always animate Puppy1,
			// whichever booster was bought.
			boosterShopPanel.Value.OnBought += (type) =>
			{
				puppyGraphics.Puppy1.PlayHappyAnimation();
			};

			boosterShopPanel.Value.OnClick += () =>
			{
				puppyGraphics.Puppy1.PlayClickAnimation();
			};
		}

		/// <summary>
		/// A puppy shows only once its pack's unlock level is strictly below ProceedLevel: at
		/// ProceedLevel 12, UnlockLevel 11 shows and UnlockLevel 12 hides.
		/// </summary>
		void CheckIfActive(GameObject puppyObject, BoosterPackType booster)
		{
			var pack = boosterShop.GetBoosterPack(booster);
			puppyObject.SetActive(pack.UnlockLevel < sagaInfo.ProceedLevel);
		}
		
		public void AnimatePuppyEnter(BoosterRewardSequence.Item reward, Action onExit = null)
		{
			onExitCallback = onExit;
			currentRewardItem = reward;

			var firstPuppyHasNewBooster = IsNewBooster(FirstPuppyBooster);
			var secondPuppyHasNewBooster = IsNewBooster(SecondPuppyBooster);
			var thirdPuppyHasNewBooster = IsNewBooster(ThirdPuppyBooster);

			// Searches the whole pack list, so the puppy branches below use the first pack in list
			// order at that unlock level, not necessarily that puppy's own pack.
			var newBoosterType = GetNewBooster();

			// Order decides priority: when several puppies' packs are new, only the first of them
			// runs in.
			if (firstPuppyHasNewBooster)
				RunInPuppy(puppyGraphics.Puppy1, puppyGraphics.CenteringPuppy1, newBoosterType.Value);
			else if (secondPuppyHasNewBooster)
				RunInPuppy(puppyGraphics.Puppy2, puppyGraphics.CenteringPuppy2, newBoosterType.Value);
			else if (thirdPuppyHasNewBooster)
				RunInPuppy(puppyGraphics.Puppy3, puppyGraphics.CenteringPuppy3, newBoosterType.Value);
			else if (newBoosterType.HasValue)
				PlayHappyAnimation(newBoosterType.Value);
			else if (onExit != null)
				onExit();
		}

		/// <summary>
		/// Blocks input with an overlay for 2 s, then zooms onto the building and plays Puppy1's
		/// happy animation once the camera arrives. After another 1.5 s it shows the puppy's line,
		/// and the next tap opens the shop with the booster given free and points at its buy
		/// button.
		/// </summary>
		void PlayHappyAnimation(BoosterPackType boosterType)
		{
			eventInterceptionOverlay.Value.Show(gameObject, null, null, EventInterceptionOverlay.CollectionType.One);
			DoAfterDelay(2f, () =>
			{
				farmViewZoom.Value.OnZoomInBuilding(this);
				cameraController.Value.LockCamera(
					Graphics.ZoomPosition,
					new Vector3(
					   15f,
					   230f,
					   0f),
					Graphics.ZoomFactor, 1f,
					() => {

						puppyGraphics.Puppy1.SetShopModeEnabled(true);
						puppyGraphics.Puppy1.PlayHappyAnimation();

					}, 5f, true);

				DoAfterDelay(1.5f, () =>
				{
					animalDialog.Value.CreateBuilder()
						.SetMode(ScreenSpaceAnimalDialog.Mode.TextOnly)
						.SetText(Strings.Get("booster_reward_puppy_phrase"))
						.SetOwnerTransform(puppyGraphics.Puppy1.transform)
						.Show();

					// The overlay is hidden and shown again so the next tap runs the callback that
					// opens the shop.
					eventInterceptionOverlay.Value.Hide();
					eventInterceptionOverlay.Value.Show(gameObject, () =>
					{
						eventInterceptionOverlay.Value.Hide();
						animalDialog.Value.Hide();

						boosterShopPanel.Value.SetFreeBooster(boosterType);
						boosterShopPanel.Value.Show(() =>
						{
							cameraController.Value.UnlockCamera();
							farmViewZoom.Value.OnZoomOutBuilding();
							farmPanel.Value.SetLocked(false);
							puppyGraphics.Puppy1.SetShopModeEnabled(false);

							if (onExitCallback != null)
								onExitCallback();
						});

						boosterShopPanel.Value.CanBeHidden = true;

						// Runs after Show, because the tutorial scrolls to and points at an
						// element inside the open shop.
						ShowTutorialPanel(boosterType);

					}, null, EventInterceptionOverlay.CollectionType.One);
					eventInterceptionOverlay.Value.SetTapToContinue(true, 2f);
				});

				eventInterceptionOverlay.Value.SetTapToContinue(true, 3f);
			});
		}

		/// <summary>
		/// Scrolls the shop to the booster's element and blocks input for 0.5 s, then reads the
		/// "buy_button" rect from that element's TutorialObjectContainer and points a tutorial
		/// arrow and click zone at it. DeleteChip gets the arrowed mode with text; any other
		/// booster gets the arrow alone with empty text.
		/// </summary>
		void ShowTutorialPanel(BoosterPackType boosterType)
		{
			boosterShopPanel.Value.ScrollToShopElement(boosterType);
			eventInterceptionOverlay.Value.Show(gameObject, null, null, EventInterceptionOverlay.CollectionType.One);

			DoAfterDelay(0.5f, () =>
			{
				eventInterceptionOverlay.Value.Hide();

				var shopListElement = boosterShopPanel.Value.GetShopElement(boosterType);
				var buyButtonObject = shopListElement.GetComponent<TutorialObjectContainer>()
					.GetObject<RectTransform>("buy_button");
				// Uses the main camera to turn the button's world position into screen coordinates
				// for the click zone and arrow.
				Vector2 buyButtonScreenPosition = UnityEngine.Camera.main.WorldToScreenPoint(buyButtonObject.transform.position);

				tutorialPanel.Value.CreateBuilder()
					.SetMode(boosterType == BoosterPackType.DeleteChip ? FarmTutorialPanel.Mode.Arrowed : FarmTutorialPanel.Mode.ArrowOnly)
					.SetupInteractionZone(TutorialInteractionZone.Mode.Click, buyButtonScreenPosition, buyButtonObject.gameObject)
					.SetCloseOnClick(false)
					.SetText(boosterType == BoosterPackType.DeleteChip ? Strings.Get("booster_reward_0") : string.Empty)
					.SetPopupPosition(new Vector2(CameraUtils.GetGameSize().x / 2, CameraUtils.GetGameSize().y * 0.25f))
					.SetupArrow(buyButtonScreenPosition - new Vector2(
						buyButtonObject.rect.width / 3,
						buyButtonObject.rect.height / 3), 45f, FarmTutorialPanel.ArrowType.Simple)
					.SetCloseOnInteraction(true)
					.SetOnClose(() =>
					{

					}).Show();
			});
		}

		/// <summary>
		/// Disables terrain input and shows an empty tutorial panel, then hides the puppy and picks
		/// its phrase. After 2 s it locks the farm panel and zooms onto the centering point, and
		/// when the camera arrives the puppy reappears and runs in. After 1.5 s its line appears,
		/// and the next tap reframes the camera, opens the shop with the booster free and shows the
		/// tutorial. Closing the shop undoes the locks and re-enables terrain input and animal
		/// popups.
		/// </summary>
		void RunInPuppy(PuppyView puppy, Transform centeringPoint, BoosterPackType boosterType)
		{
			terrainInputHandler.Value.enabled = false;

			tutorialPanel.Value.CreateBuilder()
				.SetMode(FarmTutorialPanel.Mode.Empty)
				.SetCloseOnClick(false)
				.SetCloseOnInteraction(false)
				.Show();

			puppy.gameObject.SetActive(false);
			// Stays null if the puppy is not one of the three.
			string puppyText = null;
			if (puppy == puppyGraphics.Puppy1) puppyText = Strings.Get("booster_reward_puppy_phrase_1");
			if (puppy == puppyGraphics.Puppy2) puppyText = Strings.Get("booster_reward_puppy_phrase_2");
			if (puppy == puppyGraphics.Puppy3) puppyText = Strings.Get("booster_reward_puppy_phrase_3");

			DoAfterDelay(2f, () =>
			{
				farmPanel.Value.SetLocked(true);
				farmViewZoom.Value.OnZoomInBuilding(this);
				cameraController.Value.LockCamera(
					centeringPoint.position,
					new Vector3(
						15f,
						230f,
						0f),
					Graphics.ZoomFactor, 1f,
					() => {

						puppy.gameObject.SetActive(true);
						puppyGraphics.Puppy1.SetShopModeEnabled(true);
						puppy.RunIn();

						DoAfterDelay(1.5f, () =>
						{
							animalDialog.Value.CreateBuilder()
								.SetMode(ScreenSpaceAnimalDialog.Mode.TextOnly)
								.SetText(puppyText)
								.SetOwnerTransform(puppy.transform)
								.SetLifetime(1000)
								.Show();

							tutorialPanel.Value.Hide();
							eventInterceptionOverlay.Value.Show(gameObject, () =>
							{
								farmViewZoom.Value.OnZoomInBuilding(this);
								cameraController.Value.LockCamera(
									Graphics.ZoomPosition,
									new Vector3(
										8f,
										230f,
										0f),
									15f, 1f,
									null, 5f, false);

								animalDialog.Value.Hide();
								eventInterceptionOverlay.Value.Hide();

								ShowTutorialPanel(boosterType);

								boosterShopPanel.Value.SetFreeBooster(boosterType);
								boosterShopPanel.Value.Show(() =>
								{
									farmViewZoom.Value.OnZoomOutBuilding();
									cameraController.Value.UnlockCamera();
									farmPanel.Value.SetLocked(false);
									puppyGraphics.Puppy1.SetShopModeEnabled(false);
									farmViewIndicators.Value.SetAnimalPopupsEnabled(true);
									terrainInputHandler.Value.enabled = true;

									if (onExitCallback != null)
										onExitCallback();
								});

								boosterShopPanel.Value.CanBeHidden = true;

							}, null, EventInterceptionOverlay.CollectionType.One);
							eventInterceptionOverlay.Value.SetTapToContinue(true, 2f);
						});

						eventInterceptionOverlay.Value.SetTapToContinue(true, 3f);
					}, 5f, true);
			});
		}

		/// <summary>
		/// Example: at ProceedLevel 12, a pack with UnlockLevel 11 is new and one with UnlockLevel
		/// 10 is not.
		/// </summary>
		bool IsNewBooster(BoosterPackType puppyBooster)
		{
			var pack = boosterShop.GetBoosterPack(puppyBooster);
			return pack.UnlockLevel == sagaInfo.ProceedLevel - 1;
		}

		/// <summary>
		/// Returns the type of the first pack in list order unlocked at ProceedLevel - 1, or null
		/// when there is none.
		/// </summary>
		BoosterPackType? GetNewBooster()
		{
			var packs = boosterShop.GetBoosterPackList();
			foreach (var pak in packs)
				if (pak.UnlockLevel == sagaInfo.ProceedLevel - 1)
					return pak.Type;

			return null;
		}

		public override void PlayClickAction(Action onComplete = null, Action onStart = null)
		{
			base.PlayClickAction(onComplete, onStart);

			// The shop opens only after the player has reached the shop's own unlock level; below
			// that, only the base click action runs.
			if (sagaInfo.ProceedLevel >= boosterShop.UnlockLevel)
			{

				farmViewZoom.Value.OnZoomInBuilding(this);
				cameraController.Value.LockCamera(
					Graphics.ZoomPosition,
					new Vector3(
						8f,
						230f,
						0f),
					15f, 1f,
					() => {
						puppyGraphics.Puppy1.SetShopModeEnabled(true);
						// Set only when the camera lock completes, so it changes after the zoom
						// finishes rather than when the panel opens.
						boosterShopPanel.Value.CanBeHidden = true;
					}, 5f, true);
				farmPanel.Value.SetLocked(true);

				boosterShopPanel.Value.Show(() => 
				{
					puppyGraphics.Puppy1.SetShopModeEnabled(false);
					farmViewZoom.Value.OnZoomOutBuilding();
					cameraController.Value.UnlockCamera();
					farmPanel.Value.SetLocked(false);
				});
			}
		}
	}
}
