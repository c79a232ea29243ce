/*
 * Drives a slide-in shop panel that lists animals, handles purchase attempts and steps through
 * animals in a details window. Show refreshes the shop data, fills the animal tab, slides the
 * panel in and fires the open trigger; Hide and Close reverse this. Subclasses supply the data
 * sources, buying and behaviour objects, the open trigger and what to restore after hiding. A
 * click on a list element goes through AnimalsFillAction to TryBuy, while OpenShopDetails and
 * ScrollLeft/ScrollRight share currentAnimalItemIndex and push the selected animal to listeners
 * through UpdateData.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityDI;
using ValroNex.Audio;
using ValroNex.Farm.Camera;
using ValroNex.Farm.Info;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.Settings;
using ValroNex.Farm.Shop;
using ValroNex.Triggers;
using ValroNex.UI;
using Discord;
using ValroNex.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ShopAnimal = ValroNex.Farm.Shop.BaseShopController.ShopAnimal;
using Point = ValroNex.Match3.Point;

namespace ValroNex.Farm.UI
{
    public abstract class BaseShopPanel : BaseMonoBehaviour, ShopDetailsWindow.ListHandler
    {
        public enum Mode
        {
            Animals = 0
        }

        /// <summary>
        /// Scene references set in the inspector; orientation decides whether the panel slides on
        /// the Y or the X axis.
        /// </summary>
        [SerializeField]
        ShopTab animalsTab;
        [SerializeField]
        Blackout blurPanel;
        [SerializeField]
        RectTransform shopTransform;
        [SerializeField]
        UISwitcher switcher;
        [SerializeField]
        ScreenOrientation orientation;

        [GetComponent(ComponentLocation.Self)]
        protected CanvasGroup canvasGroup;

        [GetComponent(ComponentLocation.Self)]
        protected TabView tabView;

        [GetComponent(ComponentLocation.Self)]
        protected GraphicsGroupSimple graphicsGroup;

        [Dependency]
        protected UiManager uiManager;
        [Dependency]
        protected TriggerSystem triggerSystem;
        [Dependency]
        protected AudioManager audioManager;
        [Dependency]
        protected Reference<CameraController> cameraController;
        [Dependency]
        protected Reference<FarmViewBuildingsHandler> farmViewBuildings;
        [Dependency("MyFarm")]
        protected FarmControllerAreaHandler farmControllerBlockers;
        [Dependency]
        protected Reference<EventInterceptionOverlay> eventInterceptionOverlay;

        protected abstract BaseNewShopItemsInfo NewShopListItems { get; }

        protected abstract BaseShopItemsInfo ShopItemsInfo { get; }

        protected abstract BaseBuyingHandler BuyingHandler { get; }

        protected abstract BaseShopBehaviour ShopBehaviour { get; }

        protected abstract TriggerEvents OpenEvent { get; }

        /// <summary>
        /// Selected animal position in ShopAnimals; -1 means nothing has been picked yet.
        /// </summary>
        Mode mode;
        ShopAnimal currentAnimalItem;
		int currentAnimalItemIndex = -1;
        /// <summary>
        /// Count of animals that are not hard locked, set in FillView; it caps how far
        /// CanScrollRight lets the index go.
        /// </summary>
        int unlockedAnimalsCount;
        int currentBuildingItemIndex = -1;
        int unlockedBuildingCount;
        /// <summary>
        /// Starts true so the first Hide or Close call does nothing until Show has run.
        /// </summary>
        bool isHidden = true;

		/// <summary>
		/// Unlike the events below, OnHide has no empty default handler, so Hide checks it for null
		/// before raising it.
		/// </summary>
		public event Action OnHide;
		/// <summary>
		/// These events start with empty handlers, so they can be raised without a null check even
		/// when nobody has subscribed.
		/// </summary>
		public event Action<AnimalInfo, PointerEventData, Action<bool, Vector3, Vector3>> AnimalPlacingModeActivated = (a, b, c) => {};
        public event Action<BuildingInfo, PointerEventData, Action<bool, Point>> BuildingPlacingModeActivated = (a, b, c) => {};
        public event Action MapObjectPlacementEnded = () => {};
        public event Action Opened = () => {};
        public event Action<object> UpdateData = (_) => {};

        /// <summary>
        /// Called from Hide when ReshowBottomButtons is set; the base version does nothing.
        /// </summary>
        protected virtual void RestoreInterface()
        {
        }

        /// <summary>
        /// Only Animals mode can scroll: true while the index is above 0, so index 0 cannot move
        /// left.
        /// </summary>
        public bool CanScrollLeft
        {
            get
            {
                switch (mode)
                {
                    case Mode.Animals:
                        return currentAnimalItemIndex > 0;
                }
                return false;
            }
        }

        /// <summary>
        /// With 5 unlocked animals the index can rise to 4; from 4, or from -1 when the count is 0,
        /// it returns false.
        /// </summary>
        public bool CanScrollRight
        {
            get
            {
                switch (mode)
                {
                    case Mode.Animals:
                        return currentAnimalItemIndex < unlockedAnimalsCount - 1;
                }
                return false;
            }
        }

        /// <summary>
        /// Set to false to skip RestoreInterface for one Hide only; Hide then sets it back to true.
        /// </summary>
        public bool ReshowBottomButtons { get; set; }

        public virtual void Start()
        {
            BuildUp();
            InitLists();
            graphicsGroup.FindAllChildren();
            ReshowBottomButtons = true;
        }

        private void InitLists()
        {
            animalsTab.SetFillAction(AnimalsFillAction);
        }

        /// <summary>
        /// Binds each list element to its ShopAnimal; values of any other type leave the view
        /// untouched.
        /// </summary>
        private void AnimalsFillAction(object value, ListElement view)
        {
            var animal = value as ShopAnimal;
            if (animal == null)
                return;
            animal.SetupListElement(animalsTab.ListView, view);
            animal.Clicked = OnAnimalClicked;
        }

        private void OnAnimalClicked(ShopAnimal animal)
        {
            TryBuy(animal);
        }


        /// <summary>
        /// Tries the purchase in order: not enough place, then not enough money, then a real buy.
        /// The shop closes only when TryBuy succeeds or a blocking building is found.
        /// </summary>
        private void TryBuy(ShopItem item)
        {
            if (item == null)
                return;
            if (item.LockStatus.NotEnoughPlace())
            {
                var conf = new Color(0, 0, 0, 1);
                var popupLocation = GetPopupPosition(0, 25);
                var data = new PopupText.PopupData(Strings.Get("not_enough_place"), popupLocation) { textColor = Color.white, outlineColor = conf };
                uiManager.ShowTextPopup(data);
                // Looks up the area whose blocker building must be upgraded; if no area or no
                // building view is found, only the popup is shown.
                var lessAnimalsArea = farmControllerBlockers.GetLessAnimalsToUpgradeArea();
                BuildingView blocker = (lessAnimalsArea == null) ? null : farmViewBuildings.Value.GetBuildingByType(lessAnimalsArea.BlockerBuildingID);
                if (blocker == null)
                    return;
                Close();
                // Input is intercepted while the camera moves, and the overlay is hidden again in
                // the centring callback before show_cheapest_blocker fires.
                eventInterceptionOverlay.Value.Show(gameObject, null, null, EventInterceptionOverlay.CollectionType.One);
                cameraController.Value.CenterCamera(blocker.Graphics.CenteringPoint, () =>
                {
                    eventInterceptionOverlay.Value.Hide();
                    triggerSystem.NotifyEventHappened(TriggerEvents.show_cheapest_blocker);
                });
            }
            else if (item.LockStatus.NotEnoughMoney())
            {
                var data = new PopupText.PopupData(Strings.Get("not_enough_resource"), GetPopupPosition(0, 25));
                uiManager.ShowTextPopup(data);
            }
            else if (item.TryBuy())
                Close();
        }

        /// <summary>
        /// Turns the shop's world position into screen space and lifts it by half the panel height
        /// plus the offsets. For example, a screen y of 300, a height of 200 and offsetY 25 give y
        /// = 425.
        /// </summary>
        public Vector2 GetPopupPosition(float offsetX = 0, float offsetY = 25)
        {
            var camPoint = cameraController.Value.Camera.WorldToScreenPoint(shopTransform.position);
            return new Vector2(camPoint.x + offsetX, camPoint.y + shopTransform.sizeDelta.y / 2 + offsetY);
        }

        /// <summary>
        /// Finds the animal's index by matching Type; the scan runs to the end, so the last match
        /// wins. With no match, the previous index is kept.
        /// </summary>
        public void OpenShopDetails(ShopAnimal item)
        {
            int i = 0;
            foreach (var listItem in ShopItemsInfo.ShopAnimals)
            {
                if (listItem.Type == item.Type)
                {
                    currentAnimalItemIndex = i;
                }
                i++;
            }
            SelectAnimalInList(currentAnimalItemIndex);
            // Passing this as listHandler lets the details window call back into ScrollLeft and
            // ScrollRight.
            uiManager.ShowDialogWindow("ShopDetailsWindow", new WindowOptions
            {
                IsTransparentBlackout = true,
                CloseOnClick = true,
                Data = new ShopDetailsWindow.AnimalData
                {
                    type = item.Type,
                    listHandler = this,
                    shopItem = item,
                    index = currentAnimalItemIndex
                }
            }, TargetDialog.NEW);
        }

        /// <summary>
        /// Falls back to BuildUp when no items info is present yet, then refreshes all shop data.
        /// </summary>
        private void UpdateShopInfo()
        {
            if (ShopItemsInfo == null)
                BuildUp();
            ShopItemsInfo.UpdateAll();
        }

        private void FillView()
        {
            UpdateShopInfo();
            animalsTab.SetValues(ShopItemsInfo.ShopAnimals.Cast<object>().ToList());
            // Recounted on every fill so the scroll limit follows the current lock state.
            unlockedAnimalsCount = ShopItemsInfo.ShopAnimals.Count(x => !x.LockStatus.HardLocked());
        }

        public void OnAnimalShopModeChanged()
        {
            animalsTab.SetValues(ShopItemsInfo.ShopAnimals.Cast<object>().ToList());
        }

        /// <summary>
        /// Once a dragged item leaves the list for placement, listeners are told and the panel is
        /// deactivated without the hide animation.
        /// </summary>
        private void OnDragEnded()
        {
            MapObjectPlacementEnded();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns false and only shows a popup when there are no animals. Otherwise it opens the
        /// behaviour, fills the list, fires OpenEvent, slides the panel in, clears the blur panel
        /// and selects the entry after IndexLastUnlockOnLevel.
        /// </summary>
        public virtual bool Show()
        {
            // Refreshed before HasItems is read so the check uses current data.
            UpdateShopInfo();
            var hasItems = HasItems;
            if (hasItems)
            {
                gameObject.SetActive(true);
                ShopBehaviour.Open();
                FillView();
                triggerSystem.NotifyEventHappened(OpenEvent);
                MovePanel();
                isHidden = false;
                switcher.IsOn = false;
                gameObject.SetActive(true);
                blurPanel.IsClear = false;
                blurPanel.Show();
                animalsTab.ListView.SetSelection(ShopItemsInfo.IndexLastUnlockOnLevel + 1);
                Opened();
            }
            else
            {
                var popupData = new PopupText.PopupData(Strings.Get("shop_no_animals"), GetPopupPosition(0, 175));
                uiManager.ShowTextPopup(popupData);
            }
            return hasItems;
        }

        bool HasItems { get { return ShopItemsInfo.ShopAnimals.Length > 0; } }

        /// <summary>
        /// Slides the panel to 190 over 0.5 seconds; raycasts are turned back on only when the
        /// tween completes, and Hide turns them off.
        /// </summary>
        void MovePanel()
        {
            TweenCallback animComplete = () => canvasGroup.blocksRaycasts = true;
            if (orientation == ScreenOrientation.Portrait)
                shopTransform.DOAnchorPosY(190, 0.5f).OnComplete(animComplete);
            else
                shopTransform.DOAnchorPosX(190, 0.5f).OnComplete(animComplete);
        }

		/// <summary>
		/// Slides the panel to -400 and can deactivate it when the tween ends. Input is blocked at
		/// once, and the state is marked hidden at once, so a second call returns early.
		/// </summary>
		public void Hide(bool disablePanel = true)
		{
			if (isHidden)
				return;
			if (orientation == ScreenOrientation.Portrait)
				shopTransform.DOAnchorPosY(-400, 0.5f).OnComplete(() => { if (disablePanel) gameObject.SetActive(false); });
			else
				shopTransform.DOAnchorPosX(-400, 0.5f).OnComplete(() => {if (disablePanel) gameObject.SetActive(false); });
			canvasGroup.blocksRaycasts = false;
			isHidden = true;
			if (OnHide != null)
				OnHide();
			blurPanel.Hide();

			audioManager.PlaySound("click_exit");
			if (ReshowBottomButtons)
				RestoreInterface();
			else
				ReshowBottomButtons = true;
		}

		protected void Lock()
		{
			Hide();
		}

        /// <summary>
        /// Only true has an effect, and it hides the panel; false leaves it as it is.
        /// </summary>
        public void SetLocked(bool value)
		{
            if (value)
				Lock();
		}

        /// <summary>
        /// Every handler added here is removed in UnsubscibeFromEvents; the two lists must stay
        /// paired.
        /// </summary>
        protected override void SubscibeToEvents()
        {
            base.SubscibeToEvents();
            animalsTab.OnDragEnded += OnDragEnded;
            GetComponent<TabView>().TabChanged += OnTabChanged;
            switcher.OnStateChanged.AddListener(OnAnimalShopModeChanged);
        }

        protected override void UnsubscibeFromEvents()
        {
            base.UnsubscibeFromEvents();
            animalsTab.OnDragEnded -= OnDragEnded;
            GetComponent<TabView>().TabChanged -= OnTabChanged;
            switcher.OnStateChanged.RemoveListener(OnAnimalShopModeChanged);
        }

        /// <summary>
        /// Only the "AnimalsTab" key switches mode and reselects the entry after the last one
        /// unlocked on this level.
        /// </summary>
        void OnTabChanged(string tabKey)
        {
            if (tabKey.Equals("AnimalsTab"))
            {
                mode = Mode.Animals;
                animalsTab.ListView.SetSelection(ShopItemsInfo.IndexLastUnlockOnLevel + 1);
            }
        }

        /// <summary>
        /// Unlike Hide alone, Close also tells ShopBehaviour that the shop was closed.
        /// </summary>
        public void Close()
        {
            if (isHidden)
                return;
            Hide();
            ShopBehaviour.Close();
        }

        /// <summary>
        /// Moves the selected animal one step back, sends its data to UpdateData listeners such as
        /// the details window, then syncs the list highlight.
        /// </summary>
        public void ScrollLeft()
        {
            if (mode != Mode.Animals) return;
            if (!CanScrollLeft) return;
            // change item
            currentAnimalItemIndex--;
            var animal = ShopItemsInfo.ShopAnimals[currentAnimalItemIndex];
            UpdateData(new ShopDetailsWindow.AnimalData
            {
                type = animal.Type,
                listHandler = this,
                shopItem = animal, index = currentAnimalItemIndex
            });
            // select cell in list
            SelectAnimalInList(currentAnimalItemIndex);
        }

        /// <summary>
        /// Mirror of ScrollLeft: moves one step forward within the unlocked count.
        /// </summary>
        public void ScrollRight()
        {
            if (mode != Mode.Animals) return;
            if (!CanScrollRight) return;
            // change item
            currentAnimalItemIndex++;
            var animal = ShopItemsInfo.ShopAnimals[currentAnimalItemIndex];
            UpdateData(new ShopDetailsWindow.AnimalData
            {
                type = animal.Type,
                listHandler = this,
                shopItem = animal, index = currentAnimalItemIndex
            });
            // select cell in list
            SelectAnimalInList(currentAnimalItemIndex);
        }

        /// <summary>
        /// Clears IsSelected on every animal before setting it on the chosen one, so at most one
        /// stays selected. The list view index runs one ahead of the animal index.
        /// </summary>
        private void SelectAnimalInList(int index)
        {
            ShopItemsInfo.ShopAnimals.ForEach(i => i.IsSelected = false);
            ShopItemsInfo.ShopAnimals[index].IsSelected = true;
            animalsTab.ListView.SetSelection(index + 1, false);
            animalsTab.ListView.UpdateViews();
        }
    }
}
