namespace ValroNex.Farm
{
	using System;
	using System.Linq;

	using Discord;

	using DG.Tweening;

	using ValroNex.Audio;
	using ValroNex.Extensions;
	using ValroNex.Farm.Camera;
	using ValroNex.Farm.MapObjects.Animals;
	using ValroNex.Farm.MapObjects.Buildings;
	using ValroNex.Farm.Pathfinding;
	using ValroNex.Farm.Terrain;
	using ValroNex.Farm.UI;
	using ValroNex.Triggers;
	using ValroNex.UI;
	using ValroNex.Wishes;

	using UnityDI;

	using UnityEngine;

	/// <summary>
	/// Класс отвечает за управление зумом игровой сцены.
	/// </summary>
	[InjectableSceneObject(BaseTypes = new Type[] { typeof(FarmZoomHandler) })]
	public class FarmZoomController : BaseMonoBehaviour, FarmZoomHandler, FarmViewActivatedBehaviour
	{
		#region assetsStructField
		/// <summary>
		/// Камера
		/// </summary>
		[Dependency]
		protected Reference<CameraController> cameraController = default(Reference<CameraController>);

		/// <summary>
		/// Система, с помощью которой производится связь между UI и объектами миссий и обучения
		/// </summary>
		[Dependency]
		protected TriggerSystem triggerSystem = default(TriggerSystem);

		/// <summary>
		/// Панель с информацией о животном
		/// </summary>
		[Dependency]
		protected Reference<AnimalPanel> animalPanel = default(Reference<AnimalPanel>);

		/// <summary>
		/// Панель магазина
		/// </summary>
		[Dependency]
		protected Reference<ShopPanel> shopPanel = default(Reference<ShopPanel>);

		/// <summary>
		/// Панель меню фермы
		/// </summary>
		[Dependency]
		protected Reference<FarmPanel> farmPanel = default(Reference<FarmPanel>);

		/// <summary>
		/// Панель с информацией о здании
		/// </summary>
		[Dependency]
		protected Reference<BuildingPanel> buildingPanel = default(Reference<BuildingPanel>);

		/// <summary>
		/// Сетка ячеек внутри зоны территории
		/// </summary>
		[Dependency]
		protected Reference<TerrainGrid> terrain = default(Reference<TerrainGrid>);

		/// <summary>
		/// Обработчик ввода на территории
		/// </summary>
		[Dependency]
		protected Reference<TerrainInputHandler> terrainInputHandler = default(Reference<TerrainInputHandler>);

		/// <summary>
		/// Handler for farm view visibility
		/// </summary>
		[Dependency]
		protected Reference<FarmVisibilityHandler> farmViewVisibility = default(Reference<FarmVisibilityHandler>);

		/// <summary>
		/// Handler for farm view indicators
		/// </summary>
		[Dependency]
		protected Reference<FarmViewIndicatorsHandler> farmViewIndicators = default(Reference<FarmViewIndicatorsHandler>);

		/// <summary>
		/// Handler for farm view animals
		/// </summary>
		[Dependency]
		protected Reference<FarmViewAnimalsHandler> farmViewAnimals = default(Reference<FarmViewAnimalsHandler>);

		/// <summary>
		/// Handler for farm view buildings
		/// </summary>
		[Dependency]
		protected Reference<FarmViewBuildingsHandler> farmViewBuildings = default(Reference<FarmViewBuildingsHandler>);

		/// <summary>
		/// Handler for farm view resources
		/// </summary>
		[Dependency]
		protected Reference<FarmViewResourcesHandler> farmViewResources = default(Reference<FarmViewResourcesHandler>);

		/// <summary>
		/// Object, which intercept pointer events
		/// </summary>
		[Dependency]
		protected Reference<EventInterceptionOverlay> eventInterceptionOverlay = default(Reference<EventInterceptionOverlay>);

		/// <summary>
		/// Менеджер звуков
		/// </summary>
		[Dependency]
		protected AudioManager audioManager = default(AudioManager);

		/// <summary>
		/// Animal handler
		/// </summary>
		[Dependency("MyFarm")]
		protected FarmControllerAnimalHandler animalHandler = default(FarmControllerAnimalHandler);

		/// <summary>
		/// Emitter при покупке
		/// </summary>
		[SerializeField]
		private ManualParticleEmitter setupEmitter;

		/// <summary>
		/// Position offset during rename zoom animations
		/// </summary>
		[Header("Rename Zoom Parameters")]
		[SerializeField]
		private Vector3 offsetRenameAnimalPos = new Vector3(2.5f, 0.0f, 4.0f);

		/// <summary>
		/// Angle offset during rename zoom animations
		/// </summary>
		[SerializeField]
		private Vector3 offsetRenameAnimalAngle = new Vector3(10.0f, 0.0f, 0.0f);

		/// <summary>
		/// Position offset during accessory selection zoom animations
		/// </summary>
		[Header("Accessory Select Zoom Parameters")]
		[SerializeField]
		private Vector3 offsetAccessorySelectAnimalPos = new Vector3(2.5f, 0.0f, 4.0f);

		/// <summary>
		/// Angle offset during accessory selection zoom animations
		/// </summary>
		[SerializeField]
		private Vector3 offsetAccessorySelectAnimalAngle = new Vector3(10.0f, 0.0f, 0.0f);
		#endregion

		#region BaseFields
		/// <summary>
		/// Животное, которое сейчас покупается
		/// </summary>
		private AnimalView animalBeingBought;

		/// <summary>
		/// Старая позиция камеры, использованная для зумирования на другое действие
		/// </summary>
		private CameraController.CurrentZoomParam oldZoomParam;
		#endregion

		#region events

		/// <summary>
		/// Occurs when an animal has been unlocked.
		/// </summary>
		public event Action AnimalUnlocked = delegate () {};
		#endregion


		#region publicClassMethods

		/// <summary>
		/// Выполняется при первом показе фермы
		/// </summary>
		public void Activate()
		{
			BuildUp();
			this.animalPanel.Value.UnlockBtnClicked += this.UnlockCamera;

			this.triggerSystem.SetBoolParameter(
				TriggerBoolParameters.is_in_animal_zoom,
				false);
		}

		/// <summary>
		/// Фиксация камеры на определенном животном
		/// </summary>
		/// <param name="animal">Животное, на котором фиксировать камеру</param>
		/// <param name="offsetPos">Смещение позиции камеры</param>
		/// <param name="offsetAngle">Смещение угла камеры</param>
		/// <param name="onComplete">Act per completion</param>
		private void LockCamera(AnimalView animal, Vector3 offsetPos = default(Vector3),
			Vector3 offsetAngle = default(Vector3), Action onComplete = null)
		{
			if (this.cameraController.Value != null)
			{
				this.cameraController.Value.LockCamera(animal, () => 
				{
					this.triggerSystem.NotifyEventHappened(TriggerEvents.animal_zoomed, 1);
					if (onComplete != null)
					{
						onComplete();
					}
				}, offsetPos, offsetAngle);
			}

			this.shopPanel.Value.SetLocked(true);
			this.animalPanel.Value.SetLocked(true);
			this.farmPanel.Value.SetLocked(true);
			this.terrain.Value.AnimalCellUpdateForInteraction(animal, true);

			this.farmViewIndicators.Value.SetAnimalPopupsEnabled(false);
			this.farmViewIndicators.Value.SetAnimalReadyIndicatorEnabled(false);

			animal.IsZoomed = true;

			// Скрываем животных в центре
			foreach (AnimalView a in this.farmViewAnimals.Value.Animals)
			{
				if (a == animal)
				{
					continue;
				}

				a.IsZoomed = false;

				if (Vector3.Distance(a.transform.position, animal.transform.position) < 100f)
				{
					if (a.ActiveSlotInteractor != null)
					{
						a.ActiveSlotInteractor.FreeAnimal();
					}

					if (a != animal)
					{
						a.Lock();
						a.FadeOut(false);
					}
				}
				else 
				{
					a.Lock();
				}
			}
			this.farmViewIndicators.Value.HideWishIndicators();
			this.farmViewIndicators.Value.HideNewAnimalPopup();
			this.farmViewAnimals.Value.HideAnimalSelection();
			this.farmViewVisibility.Value.HideBuildings(animal.gameObject);
			this.farmViewVisibility.Value.HideTerrainObjects();
			this.farmViewVisibility.Value.HideDecorations();

			this.triggerSystem.SetBoolParameter(
				TriggerBoolParameters.is_in_animal_zoom,
				true);
		}
		#endregion

		#region BuildingInteraction
		/// <summary>
		/// Делаем зум, если выбрано здание, используется в BuildingView
		/// </summary>
		/// <param name="bv">Здание, на котором фиксировать камеру</param>
		public void ZoomInBuilding(BuildingView bv, Action afterZoomAction = null) 
		{
			// Slightly offset building up
			if (this.cameraController.Value != null)
			{
				Vector3 position = bv.Graphics.ZoomPosition + new Vector3(1, -4, 0);
				var zoomParam = new Vector3(16, 202, -2);
				this.cameraController.Value.LockCamera(position, zoomParam, bv.Graphics.ZoomFactor, 1f, () => 
				{
					if (afterZoomAction != null)
					{
						afterZoomAction();
					}
				}, 5f, true);
			}

			this.buildingPanel.Value.Show(bv);
			OnZoomInBuilding(bv);
		}

		/// <summary>
		/// Вызываетсе при приближении здания, используется звуками и UI анимациями.
		/// </summary>
		/// <param name="bv">Зоумливаемое здание</param>
		public void OnZoomInBuilding(BuildingView bv)
		{
			// Hide all animals
			foreach(var a in farmViewAnimals.Value.Animals)
			{
				a.Lock();
				a.FadeOut(true);
			}

			this.farmPanel.Value.SetLocked(true);

			this.farmViewIndicators.Value.HideWishIndicators();
			this.farmViewIndicators.Value.HideNewAnimalPopup();
			this.farmViewVisibility.Value.HideBuildings(bv.gameObject);
			this.farmViewVisibility.Value.HideDecorations();
			this.farmViewVisibility.Value.HideTerrainObjects();

			bv.SetOutlineActive(true);
			this.farmViewBuildings.Value.SelectedBuilding = bv;
		}

		/// <summary>
		/// Делаем отзум, если был выбран зум здания
		/// </summary>
		public void ZoomOutBuilding()
		{
			this.farmViewBuildings.Value.SelectedBuilding.SetOutlineActive(false);

			// Вызываем отзум здания 
			if (this.cameraController.Value != null) 
			{
				this.cameraController.Value.UnlockCamera(() => 
					{
					
						if (this.farmViewAnimals.Value.SelectedAnimal != null && 
							!this.farmViewAnimals.Value.SelectedAnimal.Controller.Wish.IsRealWish)
						{
							this.farmViewAnimals.Value.SelectAnimalWithWish();
						}
					}
				);
			}

			OnZoomOutBuilding();
		}

		/// <summary>
		/// Ends zooming in on building.
		/// </summary>
		public void OnZoomOutBuilding()
		{
			this.farmPanel.Value.SetLocked(false);
			this.farmViewVisibility.Value.ShowHiddenGameObjects();
			this.farmViewVisibility.Value.ShowDecorations();

			foreach (AnimalView animalView in this.farmViewAnimals.Value.Animals)
			{
				animalView.Controller.Wish.ForceReadyIndicatorDisabled = false;

				if (animalView.Locked)
				{
					animalView.Stop();
					animalView.UnLock();
					animalView.FadeIn(false);
				}
			}

			this.farmViewIndicators.Value.UpdateWishIndicators();
			this.farmViewAnimals.Value.UpdateAnimalSelection();

			AstarPathAdapter.Scan();
			this.farmViewAnimals.Value.RepathAnimals();

			if (this.farmViewAnimals.Value.SelectedAnimal != null && !this.farmViewAnimals.Value.SelectedAnimal.Controller.Wish.IsRealWish)
			{
				this.farmViewAnimals.Value.SelectAnimalWithWish();
			}
		}
		#endregion

		#region AnimalInteraction
		/// <summary>
		/// Call when open panel
		/// </summary>
		/// <param name="av">Animal model</param>
		/// <param name="interactor">Interactor</param>
		public void ZoomAnimal(AnimalView av, WishInteractor interactor) 
		{
			this.terrainInputHandler.Value.Mode = TerrainInputHandler.InputMode.Animal;
			this.farmViewIndicators.Value.SetVisibleNameAnimalsForPhoto(false);
			av.Lock();
			av.StartZoomIn(interactor);
			this.farmPanel.Value.SetBankLocked(true);

			bool isShopMode = interactor == null;
			this.farmPanel.Value.SetFarmProgressLocked(!isShopMode);

			av.LookToCamera(false, forceLookDown: false, focusOnTarget: isShopMode);

			this.LockCamera(av, offsetPos: default(Vector3), offsetAngle: default(Vector3));

			this.animalPanel.Value.Show(av, interactor, false);

			if (av.Controller.Wish.IsRealWish && !av.Controller.Wish.ReadyToFulfill)
			{
				this.triggerSystem.SetBoolParameter(TriggerBoolParameters.zoommed_animal_have_wish, true);
			}

			this.animalHandler.ZoomAnimal = av.Controller;
		}

		/// <summary>
		/// Зум на животное при его покупке
		/// </summary>
		public void PerformBuyZoom(AnimalView animal, string textKey, Action onComplete = null)
		{
			animalBeingBought = animal;

			this.farmViewAnimals.Value.Animals
				.Where(a => a != animal)
				.ForEach(a => a.FadeOut(true));

			this.farmViewIndicators.Value.SetAnimalBubblesEnabled(false);

			animal.Lock();
			animal.LookToCamera(true, forceLookDown: false, focusOnTarget: true);

			this.eventInterceptionOverlay.Value.Show(
				this,
				() => {},
				null,
				EventInterceptionOverlay.CollectionType.One);

			animal.FadeOut(true);
			this.cameraController.Value.PointCameraLooksAt = animal.transform.position;
			animal.FadeIn(true);

			this.triggerSystem.SetBoolParameter(
				TriggerBoolParameters.is_buy_animal_zoom,
				true);

			var oldPosition = animal.transform.position;
			animal.transform.position += new Vector3(0, 2, 0);

			TweenCallback callback = () =>
			{
				this.setupEmitter.transform.position = oldPosition;
				this.setupEmitter.Emit();
				this.audioManager.PlaySound("buy");

                this.LockCamera(animal, offsetRenameAnimalPos, offsetRenameAnimalAngle, () =>
				{
					this.eventInterceptionOverlay.Value.Hide();
				});

				this.shopPanel.Value.SetLocked(true);
				this.farmPanel.Value.SetLocked(true);

				this.animalPanel.Value.Show(animal, null, true, () =>
				{
					this.eventInterceptionOverlay.Value.Show(
						this.gameObject,
						() =>
						{
							UnzoomFromBuy();
							farmViewAnimals.Value.SelectedAnimal = animal;
						},
						null,
						EventInterceptionOverlay.CollectionType.One);

					this.eventInterceptionOverlay.Value.SetTapToContinue(true, 2f);
					this.farmViewIndicators.Value.UpdateWishIndicators();

					this.triggerSystem.NotifyEventHappened(
						TriggerEvents.animal_purchase_finished,
						1);

					animal.RunTutorialBehavior(textKey, true, () =>
					{
						if (onComplete != null)
						{
							onComplete();
						}
						farmViewIndicators.Value.SetAnimalBubblesEnabled(true);
					});
				});
			};

			animal.transform.DOMove(oldPosition, 0.3f)
				.SetEase(Ease.InCirc)
				.OnComplete(callback);
		}

		public void UnzoomFromBuy()
		{
			if (animalBeingBought == null)
			{
				return;
			}

			animalBeingBought.HideBubble();
			UnlockCamera(animalBeingBought, () =>
			{
				this.eventInterceptionOverlay.Value.Hide();
			});
			animalBeingBought = null;
		}

		/// <summary>
		/// Зум на животное во время хотелок (имя или аксессуар)
		/// </summary>
		/// <param name="av">Животное, на котором фиксировать камеру.</param>
		/// <param name="type">Тип зума животного.</param>
		public void ZoomAnimalToAction(AnimalView av, FarmZoomActionType type, bool saveZoom = false) 
		{
			this.oldZoomParam = this.cameraController.Value.GetCurrentZoomParams();
			Vector3 zoomParamPos, zoomParamAngle;
			SelectZoomParameters(type, out zoomParamPos, out zoomParamAngle);

			Vector3 zoomParamPosResult = this.oldZoomParam.position + zoomParamPos;
			Vector3 zoomParamAngleResult = this.oldZoomParam.angle + zoomParamAngle;

			this.cameraController.Value.LockCamera(
				zoomParamPosResult,
				zoomParamAngleResult,
				this.oldZoomParam.zoom,
				0.5f,
				null,
				lift: 0,
				saveZoom: saveZoom);
		}

		/// <summary>
		/// Выставляет необходимые параметры зума для хотелок в зависимости от типа зума
		/// </summary>
		/// <param name="type">Тип зума</param>
		/// <param name="pos">Позиция для зума</param>
		/// <param name="angle">Угол поворота для зума</param>
		private void SelectZoomParameters(FarmZoomActionType type, out Vector3 pos, out Vector3 angle)
		{
			switch (type)
			{
				case FarmZoomActionType.Rename:
					pos = this.offsetRenameAnimalPos;
					angle = this.offsetRenameAnimalAngle;
					break;
				case FarmZoomActionType.AccessorySelect:
					pos = this.offsetAccessorySelectAnimalPos;
					angle = this.offsetAccessorySelectAnimalAngle;
					break;
				default:
					pos = default(Vector3);
					angle = default(Vector3);
					break;
			}
		}

		/// <summary>
		/// Возвращаем камеру к параметрам до зума на действие
		/// </summary>
		public void UnZoomAnimalToAction()
		{
			this.cameraController.Value.LockCamera(
				this.oldZoomParam.position,
				this.oldZoomParam.angle,
				this.oldZoomParam.zoom,
				0.5f);
		}

		/// <summary>
		/// Отзумить камеру с животного
		/// </summary>
		/// <param name="animal">Животное, с которого нужно снять зум</param>
		/// <param name="onComplete">Act per when animal was unlocked</param>
		public void UnlockCamera(AnimalView animal, Action onComplete = null) 
		{
			float duration = 0F;

			this.terrainInputHandler.Value.Mode = TerrainInputHandler.InputMode.Normal;
			this.farmViewAnimals.Value.SelectedAnimal = null;
			this.animalHandler.ZoomAnimal = null;

			animal.Controller.Wish.IndicatorMode = WishIndicatorMode.Big;

			this.farmViewIndicators.Value.SetAnimalPopupsEnabled(true);

			if (this.cameraController.Value != null) 
			{
				this.triggerSystem.NotifyEventHappened(TriggerEvents.animal_zooming_out, 1);

				duration = this.cameraController.Value.UnlockCamera(
					() => {
						this.triggerSystem.NotifyEventHappened(TriggerEvents.animal_zoomed_out, 1);

                        this.triggerSystem.SetBoolParameter(
		                    TriggerBoolParameters.is_in_animal_zoom,
		                    false);
						this.triggerSystem.SetBoolParameter(
			                TriggerBoolParameters.is_buy_animal_zoom,
			                false);

						AnimalView newAnimal = farmViewAnimals.Value.SelectedAnimal;

						if (newAnimal == null || !newAnimal.Controller.Wish.IsRealWish)
						{
							this.farmViewAnimals.Value.SelectAnimalWithWish();
						}

						if (onComplete != null)
						{
							onComplete();
						}
					},
					this.AnimalUnlocked);
			}

			this.shopPanel.Value.SetLocked(false);
			this.animalPanel.Value.SetLocked(false);
			FarmPanel animalPanel = this.farmPanel.Value;
			animalPanel.SetLocked(false);
			animalPanel.SetBankLocked(false);
			animalPanel.SetFarmProgressLocked(false);

			this.farmViewResources.Value.GatherResources();
			this.farmViewVisibility.Value.ShowHiddenGameObjects();
			this.farmViewVisibility.Value.ShowDecorations();


			this.terrain.Value.AnimalCellUpdateForInteraction(animal, false);
			animal.HideBubble();
			animal.UnLock();

			this.farmViewIndicators.Value.SetAnimalReadyIndicatorEnabled(true);

			// Возвращаем остальных заблокированных животных
			foreach (AnimalView av in this.farmViewAnimals.Value.Animals)
			{
				animal.IsZoomed = false;

				if (av != animal && av.Locked)
				{
					av.Stop();
					av.ChangeState(AnimalView.State.Static);
					av.UnLock();
					av.FadeIn(false);
				}
			}
				
			this.farmViewAnimals.Value.SelectedAnimal = animal;
			this.farmViewIndicators.Value.UpdateWishIndicators();
			this.farmViewAnimals.Value.UpdateAnimalSelection();

			AstarPathAdapter.Scan();
			this.farmViewAnimals.Value.RepathAnimals();

			if (!this.farmViewAnimals.Value.SelectedAnimal.Controller.Wish.IsRealWish)
			{
				this.farmViewAnimals.Value.SelectAnimalWithWish();
			}

			this.triggerSystem.SetBoolParameter(
				TriggerBoolParameters.is_in_animal_zoom,
				false);
			this.triggerSystem.SetBoolParameter(
				TriggerBoolParameters.zoommed_animal_have_wish,
				false);
		}
		#endregion
	}
}
