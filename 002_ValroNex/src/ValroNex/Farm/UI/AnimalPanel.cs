/*
 * Drives the on-screen panel shown while the farm camera is zoomed onto one animal. Show builds a
 * fresh Info record whose State setter re-runs UpdatePanels and UpdateButtons, so every later flow
 * (renaming, buying, wish interaction, accessory choice) works by assigning Info.State. Swipe and
 * tap gestures rotate the zoomed animal or make it react, and interaction-panel events pass
 * through to the animal view. A completed interaction blocks hiding and tapping for the level's
 * evolution time, then moves to SimpleZoom or, once fully upgraded, to AccessoryChoosing. Hide and
 * the unlock button end the zoom and raise UnlockBtnClicked.
 */
using DG.Tweening;
using Discord;
using System;
using System.Linq;
using ValroNex.Farm.Info;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Farm.Settings;
using ValroNex.Triggers;
using ValroNex.UI;
using ValroNex.Wishes;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Farm.UI
{
    [InjectableSceneObject]
    public class AnimalPanel : BaseMonoBehaviour
    {
        /// <summary>
        /// Both events start with empty handlers so they can be invoked without a null check; Hide
        /// passes the zoomed animal and a null action.
        /// </summary>
        public event Action<AnimalView, Action> UnlockBtnClicked = (animal, action) => { };
        public event Action CoinClicked = () => { };

        [SerializeField]
        private PlayMatch3Button match3Button;
        [SerializeField]
        private Button unlockBtn;
        [SerializeField]
        private PhotoButton photoButton;
        [SerializeField]
        private Button changeAccessoryButton;
        [SerializeField]
        private AnimalGestureHandler swipeHandler;
        [SerializeField]
        private RectTransform dogClickProxy;

        [Header("Particles")]
        [GetComponent(ComponentLocation.Self)]
        private CanvasGroup mainCanvasGroup;
        [GetComponent(ComponentLocation.Children, ChildName = "UnlockButton")]
        private ValroNex.UI.AttentionCatching.AttentionCatcher unlockAttention;
        [GetComponent(ComponentLocation.Children, ChildName = "ChangeNamePanel")]
        private ChangeNamePanel renamePanel;
        [GetComponent(ComponentLocation.Children, ChildName = "InteractionPanel")]
        private InteractionPanel interactionPanel;
        [GetComponent(ComponentLocation.Children, ChildName = "ChooseAccessoryPanel")]
        private AccessoryPanel accessoryPanel;
        [GetComponent(ComponentLocation.Children, ChildName = "UnlockButton")]
        private CanvasGroupHandler unlockButton;
        [GetComponent(ComponentLocation.Children, ChildName = "ShowAccessoryButton")]
        private CanvasGroupHandler accessoryButton;
        [GetComponent(ComponentLocation.Children, ChildName = "ChangeNameButton")]
        private CanvasGroupHandler nameButton;
        [GetComponent(ComponentLocation.Children, ChildName = "NameText")]
        private Text nameText;

        [Dependency]
        protected TriggerSystem triggerSystem;
        [Dependency]
        protected Reference<EventInterceptionOverlay> eventInterceptionOverlay;
        [Dependency]
        protected Reference<FarmZoomHandler> farmViewZoom;
        [Dependency]
        protected FarmAnimalSettings farmAnimalSettings;
        [Dependency]
        protected User.UserController userController;
        [Dependency]
        protected Audio.AudioManager audioManager;
        [Dependency]
        protected FarmExperience farmExperience;
        [Dependency]
        protected ValroNex.UI.UiManager uiManager;
        [Dependency]
        protected AccessoryGenerator accessoryGenerator;
        [Dependency("FarmShop")]
        protected FarmShopSettings shopSettings;
        [Dependency]
        protected Reference<ValroNex.Settings.AccessoryIcons> accessoryIcons;

        /// <summary>
        /// Per-Show state: the zoomed animal, the optional wish interactor and the current State;
        /// replaced on every Show.
        /// </summary>
        private Info currentInfo;
        private RectTransform unlockBtnRect;
        /// <summary>
        /// Callback from a buying Show; OnRenameConfirmed runs it at most once and then clears it.
        /// </summary>
        private Action onRenameConfirmed;
        /// <summary>
        /// Y rotation captured at drag start; OnDrag offsets from it and OnDragEnded rotates back
        /// to it.
        /// </summary>
        private float startAnimalAngle;
        private float fadeTime = 0.8f;
        /// <summary>
        /// True while the 0.2 s return rotation after a drag runs; drags and taps are ignored until
        /// it completes.
        /// </summary>
        private bool autoFlip;
        /// <summary>
        /// Gates OnTap reactions; cleared while a tap animation or evolution plays or when the
        /// panel is faded out.
        /// </summary>
        private bool canBeTapped = true;
        /// <summary>
        /// Set false by StartBuying so the rename flow skips zooming the camera in and out.
        /// </summary>
        private bool needMoveCameraToRename = true;
        /// <summary>
        /// While true, Hide refuses to close the panel; set by InteractionComplete, cleared after
        /// the evolution delay.
        /// </summary>
        private bool playingEvolutionAnimation;
        private bool isBuyingMode;
        private GameObject unlockButtonAnim;

        /// <summary>
        /// BuildUp runs first because Initialize dereferences the attributed fields such as
        /// uiManager and accessoryPanel.
        /// </summary>
        protected void Awake()
        {
            BuildUp();
            Initialize();
        }

        /// <summary>
        /// Wires gesture, rename, interaction and dialog callbacks once per component lifetime; the
        /// unlock button's existing listeners are cleared so UnlockBtnClick is its only handler.
        /// </summary>
        private void Initialize()
        {
            swipeHandler.OnTap += OnTap;
            swipeHandler.OnDragStarted += OnDragStarted;
            swipeHandler.OnDrag += OnDrag;
            swipeHandler.OnDragEnded += OnDragEnded;
            match3Button.OnClick += OnMatch3ButtonClicked;
            nameButton.GetComponent<Button>().onClick.AddListener(ShowRenamePanel);
            renamePanel.RenameConfirmed += OnRenameConfirmed;
            renamePanel.NameChanged += OnNameChanged;
            interactionPanel.InteractionStarted += OnInteractionStarted;
            interactionPanel.InteractionProgress += OnInteractionProgress;
            interactionPanel.InteractionStopped += OnInteractionStopped;
            interactionPanel.InteractionFinished += OnInteractionFinished;
            interactionPanel.WishIconPointDown += OnIconPointDown;
            interactionPanel.WishIconPointUp += OnIconPointUp;

            unlockBtnRect = unlockBtn.GetComponent<RectTransform>();
            unlockButtonAnim = unlockBtn.transform.Find("ButtonUnlockAnim").gameObject;
            unlockBtn.onClick.RemoveAllListeners();
            unlockBtn.onClick.AddListener(UnlockBtnClick);

            accessoryPanel.SetUserController(userController);
            // The same button toggles: if the accessory panel is visible it returns to SimpleZoom,
            // otherwise it opens AccessoryChoosing.
            changeAccessoryButton.onClick.AddListener(() => { currentInfo.State = accessoryPanel.IsVisible ? State.SimpleZoom : State.AccessoryChoosing; });

            uiManager.onDialogShowingStarted += OnDialogShawingStarted;
            uiManager.onAllDialogsClosed += OnAllDialogsClosed;
        }

        /// <summary>
        /// Only the uiManager subscriptions are removed here.
        /// </summary>
        private void OnDestroy()
        {
            uiManager.onDialogShowingStarted -= OnDialogShawingStarted;
            uiManager.onAllDialogsClosed -= OnAllDialogsClosed;
        }

        /// <summary>
        /// State is chosen as Buying when buying, else Interaction when an interactor is given and
        /// the animal's wish is ready, else SimpleZoom. For example, interactor set but wish not
        /// ready gives SimpleZoom.
        /// </summary>
        public void Show(AnimalView target, WishInteractor interactor = null, bool buying = false, Action onRenameConfirmed = null)
        {
            currentInfo = new Info()
            {
                owner = target,
                interactor = interactor,
                State = buying ? State.Buying : (interactor != null && target.Controller.Wish.ReadyToFulfill) ? State.Interaction : State.SimpleZoom
            };
            // The State was assigned in the initializer before these handlers were attached, so
            // the explicit Update calls below are what apply the first state.
            currentInfo.StateChanged += UpdateButtons;
            currentInfo.StateChanged += UpdatePanels;
            canBeTapped = true;
            needMoveCameraToRename = true;
            isBuyingMode = buying;
            InitPanels();
            UpdatePanels();
            UpdateButtons();
            UpdateName();

            // The Start methods run after panels and buttons are set; StartBuying itself switches
            // State to Renaming, which redraws them again.
            switch (currentInfo.State)
            {
                case State.Buying:
                    StartBuying(onRenameConfirmed);
                    break;
                case State.Interaction:
                    StartInteraction();
                    break;
                case State.SimpleZoom:
                    StartSimpleZoom();
                    break;
            }
            unlockAttention.TurnOn();
            unlockButtonAnim.SetActive(false);
        }

        private void InitPanels()
        {
            renamePanel.Init(farmAnimalSettings.GetAnimalTypeData(currentInfo.owner.Info.Type));
        }

        /// <summary>
        /// Exactly one of the three child panels is shown per state, except SimpleZoom and Buying,
        /// which hide all of them.
        /// </summary>
        private void UpdatePanels()
        {
            switch (currentInfo.State)
            {
                case State.Interaction:
                    interactionPanel.Show();
                    renamePanel.Hide();
                    accessoryPanel.Hide();
                    break;
                case State.SimpleZoom:
                    interactionPanel.Hide();
                    renamePanel.Hide();
                    accessoryPanel.Hide();
                    break;
                case State.Renaming:
                    interactionPanel.Hide();
                    renamePanel.Show();
                    accessoryPanel.Hide();
                    break;
                case State.AccessoryChoosing:
                    interactionPanel.Hide();
                    renamePanel.Hide();
                    ShowAccessoryPanel();
                    break;
                case State.Buying:
                    interactionPanel.Hide();
                    renamePanel.Hide();
                    accessoryPanel.Hide();
                    break;
            }
        }

        /// <summary>
        /// Only SimpleZoom shows buttons; every other state hides all of them at once.
        /// </summary>
        private void UpdateButtons()
        {
            switch (currentInfo.State)
            {
                case State.SimpleZoom:
                    unlockButton.Show();
                    nameButton.Show();

                    // A fully upgraded animal gets the accessory button instead of the match-3
                    // button. Otherwise the match-3 button is shown only when no interactor is
                    // attached; with an interactor it is left as it was.
                    if (currentInfo.IsAnimalFullyUpgraded)
                    {
                        accessoryButton.Show();
                        match3Button.Hide();
                    }
                    else
                    {
                        accessoryButton.Hide(CanvasGroupHandler.DefaultInstantlySettings);
                        if (!currentInfo.HasInteractor)
                        {
                            match3Button.ShowNextLevel();
                        }
                    }
                    break;
                case State.Interaction:
                    HideAllButtons();
                    break;
                case State.Renaming:
                    HideAllButtons();
                    break;
                case State.AccessoryChoosing:
                    HideAllButtons();
                    break;
                case State.Buying:
                    HideAllButtons();
                    break;
            }
        }

        private void HideAllButtons()
        {
            match3Button.Hide();
            unlockButton.Hide(CanvasGroupHandler.DefaultInstantlySettings);
            accessoryButton.Hide(CanvasGroupHandler.DefaultInstantlySettings);
            nameButton.Hide(CanvasGroupHandler.DefaultInstantlySettings);
        }

        private void UpdateName()
        {
            nameText.text = GetCurrentName();
        }

        /// <summary>
        /// Reads the name from the animal's info, so it reflects OnNameChanged updates immediately.
        /// </summary>
        public string GetCurrentName()
        {
            return currentInfo.owner.Info.Name;
        }

        private void StartBuying(Action onRenameConfirmed)
        {
            this.onRenameConfirmed = onRenameConfirmed;
            needMoveCameraToRename = false;
            renamePanel.AutoRename();
            renamePanel.UpdateName(GetCurrentName());
            currentInfo.State = State.Renaming;
        }

        /// <summary>
        /// Hands the animal and interactor to the interaction panel and tells the animal's
        /// interaction behaviour it has been zoomed in on.
        /// </summary>
        private void StartInteraction()
        {
            interactionPanel.StartInteraction(currentInfo.owner, currentInfo.interactor);
            currentInfo.owner.AnimalAnimator.InteractionBehaviour.OnAnimalZoomedIn();
        }

        /// <summary>
        /// Clears the interaction panel's trigger parameters and lets the animal voice a pending,
        /// not yet ready wish.
        /// </summary>
        private void StartSimpleZoom()
        {
            interactionPanel.ResetTriggerParameters();
            SayWishes();
        }

        private void StartBuying()
        {

        }

        /// <summary>
        /// The unlock button is hidden only when Hide actually closed the panel; the hint animation
        /// is switched off either way.
        /// </summary>
        private void UnlockBtnClick()
        {
            if (Hide())
            {
                unlockButton.Hide(CanvasGroupHandler.Setting.Interactable);
            }
            unlockButtonAnim.SetActive(false);
        }

        /// <summary>
        /// Returns false without side effects while the interaction panel is locked or an evolution
        /// plays. Otherwise it resets triggers, stops attention effects and any coroutines on this
        /// component, zooms the animal out and raises UnlockBtnClicked.
        /// </summary>
        public bool Hide()
        {
            if (interactionPanel.LockToHide || playingEvolutionAnimation)
            {
                return false;
            }

            interactionPanel.ResetTriggerParameters();
            unlockAttention.TurnOff();
            if (currentInfo.HasOwner)
                currentInfo.owner.StartZoomOut();
            StopAllCoroutines();
            UnlockBtnClicked.Invoke(currentInfo.owner, null);
            return true;
        }

        /// <summary>
        /// Despite its name, true fades the panel in and enables gestures; false fades it out and
        /// deactivates the object only when the fade completes. DOKill stops a fade still running
        /// from the opposite call so the two cannot fight.
        /// </summary>
        internal void SetLocked(bool locked)
        {
            if (locked)
            {
                gameObject.SetActive(true);
                mainCanvasGroup.blocksRaycasts = true;
                mainCanvasGroup.DOKill();
                mainCanvasGroup.DOFade(1, fadeTime);
                swipeHandler.SetActive(true);
                canBeTapped = true;
            }
            else
            {
                mainCanvasGroup.DOKill();
                mainCanvasGroup.DOFade(0, fadeTime).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                    mainCanvasGroup.blocksRaycasts = false;
                });
                swipeHandler.SetActive(false);
                // Listeners are stripped and the proxy hidden so the proxy cannot trigger anything
                // while the panel is off.
                dogClickProxy.GetComponent<Button>().onClick.RemoveAllListeners();
                dogClickProxy.gameObject.SetActive(false);
                canBeTapped = false;
            }
        }

        /// <summary>
        /// Builds an item per accessory key for this animal's archetype, marking which ones the
        /// animal already bought and attaching its icon, then opens the panel and zooms the camera
        /// for accessory selection.
        /// </summary>
        private void ShowAccessoryPanel()
        {
            var ownerArcheType = currentInfo.owner.Info.Type.ToArcheType();

            var allAccessories = accessoryGenerator.GetAccessoriesByType(ownerArcheType, farmAnimalSettings.GetAnimalTypeData(currentInfo.owner.Info.Type).Accessories);

            var accessories = allAccessories.Select(accessoryKey =>
                new AccessoryItem()
                {
                    id = accessoryKey,
                    purchased = currentInfo.owner.Info.PurchasedAccessories.Contains(accessoryKey),
                    icon = accessoryIcons.Value.GetAccessorySprite(ownerArcheType, accessoryKey)
                }).ToList();

            // True if any item is purchased; for flags false, true, false it yields true. It is
            // passed to the panel along with the shop's accessory cost.
            bool existPurchased = accessories.Aggregate(false, (current, accessory) => current | accessory.purchased);
            foreach (var accessory in accessories)
            {
                if (!existPurchased) accessory.purchased = false;
            }
            accessoryPanel.Generate(currentInfo.owner, accessories, DoAfterAccessoryWasSet, shopSettings.GetAnimalShopData(currentInfo.owner.Info.Type).AccessoryCost, existPurchased);
            accessoryPanel.Show();
            farmViewZoom.Value.ZoomAnimalToAction(currentInfo.owner, FarmZoomActionType.AccessorySelect, false);
            triggerSystem.NotifyEventHappened(TriggerEvents.accessory_panel_shown, 1);
            eventInterceptionOverlay.Value.Hide();
        }

        /// <summary>
        /// Called by the accessory panel once an accessory is set: shows pending interaction
        /// rewards, returns to SimpleZoom, schedules the unlock hint and undoes the accessory zoom.
        /// </summary>
        private void DoAfterAccessoryWasSet()
        {
            if (currentInfo.HasInteractor)
                currentInfo.interactor.ShowRewardsForLastInteraction();
            currentInfo.State = State.SimpleZoom;
            ShowUnlockButtonHint();
            farmViewZoom.Value.UnZoomAnimalToAction();
        }

        /// <summary>
        /// Camera zoom is skipped in buying mode, where needMoveCameraToRename is false.
        /// </summary>
        private void ShowRenamePanel()
        {
            renamePanel.UpdateName(GetCurrentName());
            if (needMoveCameraToRename)
                farmViewZoom.Value.ZoomAnimalToAction(currentInfo.owner, FarmZoomActionType.Rename, false);
            currentInfo.State = State.Renaming;
        }

        /// <summary>
        /// Returns to Buying while in buying mode so the buttons stay hidden; the camera is
        /// un-zoomed only when ShowRenamePanel zoomed it.
        /// </summary>
        private void OnRenameConfirmed()
        {
            if (onRenameConfirmed != null)
            {
                onRenameConfirmed.Invoke();
                onRenameConfirmed = null;
            }
            if (needMoveCameraToRename)
                farmViewZoom.Value.UnZoomAnimalToAction();
            currentInfo.State = isBuyingMode ? State.Buying : State.SimpleZoom;
        }

        /// <summary>
        /// Every name edit is written to the animal controller and mirrored in the label, before
        /// the rename is confirmed.
        /// </summary>
        private void OnNameChanged(string name)
        {
            currentInfo.owner.Controller.SetName(name);
            UpdateName();
        }

        /// <summary>
        /// The first interaction of a session also calls StartInteractions; every start, first or
        /// not, then calls StartInteraction with the same data.
        /// </summary>
        private void OnInteractionStarted(object data, bool isFirst)
        {
            if (isFirst)
            {
                currentInfo.owner.StartInteractions(data);
            }
            currentInfo.owner.StartInteraction(data);
        }

        private void OnInteractionProgress(float amount)
        {
            if (currentInfo.HasOwner) currentInfo.owner.NotifyInteractionProgress(amount);
        }

        private void OnInteractionStopped()
        {
            currentInfo.owner.AnimalAnimator.InteractionBehaviour.OnInteractionStopped(false);
        }

        /// <summary>
        /// Only a completed interaction starts the evolution sequence; an incomplete one just ends
        /// it on the animal.
        /// </summary>
        private void OnInteractionFinished(bool isComplete)
        {
            currentInfo.owner.FinishInteraction(isComplete);
            if (isComplete)
            {
                InteractionComplete();
            }
        }

        /// <summary>
        /// Locks Hide and taps before anything else. The interactor is notified only while the
        /// animal is not yet fully upgraded. The overlay blocks input for the evolution time read
        /// from the animal's current type and level data.
        /// </summary>
        private void InteractionComplete()
        {
            playingEvolutionAnimation = true;
            canBeTapped = false;
            if (currentInfo.HasInteractor && !currentInfo.IsAnimalFullyUpgraded)
            {
                currentInfo.interactor.OnInteractionFinished();
            }
            if (eventInterceptionOverlay.Value == null)
            {
                Debug.LogError("EventInterceptionOverlay was not found!");
                return;
            }

            eventInterceptionOverlay.Value.Show(gameObject);
            var levelData = farmAnimalSettings.GetAnimaLevelData(currentInfo.owner.Info.Type, currentInfo.owner.Info.Level);
            ChangeStateAfterDelay(levelData.EvolutionTime);
            audioManager.PlaySound("animal_upgrading");
        }

        /// <summary>
        /// When the delay ends, a not fully upgraded animal returns to SimpleZoom with the unlock
        /// hint and a clickable overlay zone over the unlock button; a fully upgraded one goes
        /// straight to AccessoryChoosing.
        /// </summary>
        private void ChangeStateAfterDelay(float delay)
        {
            DoAfterDelay(delay, () =>
            {
                triggerSystem.NotifyEventHappened(TriggerEvents.animal_evolution_complete, 1);
                playingEvolutionAnimation = false;
                canBeTapped = true;
                if (!currentInfo.IsAnimalFullyUpgraded)
                {
                    currentInfo.State = State.SimpleZoom;
                    ShowUnlockButtonHint();
                    AddOverlayZone();
                    currentInfo.interactor.ShowRewardsForLastInteraction();
                }
                else
                {
                    currentInfo.State = State.AccessoryChoosing;
                }
            });
        }

        internal void ResetTimeFromLastInteraction()
        {
            interactionPanel.ResetTimeFromLastInteraction();
        }

        #region GesturesEvents
        /// <summary>
        /// While a wish icon is held down, swipes and raycasts on this panel are disabled so the
        /// press is not taken as an animal drag; OnIconPointUp restores both.
        /// </summary>
        private void OnIconPointDown()
        {
            swipeHandler.SetActive(false);
            mainCanvasGroup.blocksRaycasts = false;
        }

        private void OnIconPointUp()
        {
            swipeHandler.SetActive(true);
            mainCanvasGroup.blocksRaycasts = true;
        }

        /// <summary>
        /// Rotation by drag is allowed only when no ready wish is pending and no return rotation is
        /// running.
        /// </summary>
        private void OnDragStarted()
        {
            var isWish = currentInfo.owner.HasWish && currentInfo.owner.Controller.Wish.ReadyToFulfill;
            if (currentInfo.HasOwner && !autoFlip && !isWish)
            {
                startAnimalAngle = currentInfo.owner.transform.eulerAngles.y;
                currentInfo.owner.ChangeBehaviour(AnimalBehaviour.Moving);
            }
        }

        /// <summary>
        /// The drag offset is subtracted from the start angle: start 90 and diff 30 give
        /// ClampAngle(60) as the new Y rotation.
        /// </summary>
        private void OnDrag(float diff)
        {
            var isWish = currentInfo.owner.HasWish && currentInfo.owner.Controller.Wish.ReadyToFulfill;
            if (currentInfo.HasOwner && !autoFlip && !isWish)
            {
                Vector3 temp = currentInfo.owner.transform.eulerAngles;
                temp.y = Tools.ClampAngle(startAnimalAngle - diff);
                currentInfo.owner.transform.eulerAngles = temp;
            }
        }

        /// <summary>
        /// Restores the original facing over 0.2 s linearly; autoFlip stays true until that tween
        /// completes.
        /// </summary>
        private void OnDragEnded()
        {
            var isWish = currentInfo.owner.HasWish && currentInfo.owner.Controller.Wish.ReadyToFulfill;
            if (currentInfo.HasOwner && !autoFlip && !isWish)
            {
                currentInfo.owner.ChangeBehaviour(AnimalBehaviour.Static);
                Vector3 temp = currentInfo.owner.transform.eulerAngles;
                temp.y = Tools.ClampAngle(startAnimalAngle);

                autoFlip = true;
                currentInfo.owner.transform.DOLocalRotate(temp, .2f).SetEase(Ease.Linear).OnComplete(() => autoFlip = false);
            }
        }

        /// <summary>
        /// The interaction panel always gets the tap. The animal plays its tap reaction only when
        /// it has no ready wish, and taps stay blocked until that animation completes and returns
        /// it to Static.
        /// </summary>
        private void OnTap()
        {
            interactionPanel.OnTap();
            if (currentInfo.HasOwner && !autoFlip && canBeTapped)
            {
                SayWishes();
                if (!currentInfo.owner.HasWish || !currentInfo.owner.Controller.Wish.ReadyToFulfill)
                {
                    canBeTapped = false;
                    currentInfo.owner.ChangeBehaviour(AnimalBehaviour.Tap, forceChange: true, onStarted: () => { }, onComplete: () => { currentInfo.owner.ChangeBehaviour(AnimalBehaviour.Static); canBeTapped = true; });
                }
            }
        }

        /// <summary>
        /// Only an unfulfilled, not-ready wish is spoken; canBeTapped is set true again 5 seconds
        /// later.
        /// </summary>
        private void SayWishes()
        {
            if (currentInfo.owner.HasWish && !currentInfo.owner.Controller.Wish.ReadyToFulfill)
            {
                currentInfo.owner.SayWishes();
                DoAfterDelay(5f, () => { canBeTapped = true; });
            }
        }

        /// <summary>
        /// Leaving for match-3 clears the trigger system's in-animal-zoom flag.
        /// </summary>
        private void OnMatch3ButtonClicked()
        {
            triggerSystem.SetBoolParameter(TriggerBoolParameters.is_in_animal_zoom, false);
        }
        #endregion

        private bool IsAllowShowPhotoButton()
        {
            var levels = farmExperience.GetExperienceLevels(1);
            return userController.Experience >= levels[0].Experience;
        }

        /// <summary>
        /// Cleared by the overlay zone's click so a pending hint does not appear after the player
        /// already pressed unlock.
        /// </summary>
        private bool CanShowUnlockAnim
        {
            get; set;
        }

        /// <summary>
        /// The unlock animation appears 2 seconds later, and only if nothing cleared
        /// CanShowUnlockAnim in between.
        /// </summary>
        private void ShowUnlockButtonHint()
        {
            CanShowUnlockAnim = true;
            DoAfterDelay(2f, () =>
            {
                if (CanShowUnlockAnim)
                {
                    unlockButtonAnim.SetActive(true);
                    CanShowUnlockAnim = false;
                }
            });
        }

        /// <summary>
        /// Projects the unlock button's world position to screen, then to a canvas point, and
        /// registers a rect of the button's size on the overlay. Clicking it hides the overlay,
        /// cancels the hint and acts as the unlock button.
        /// </summary>
        private void AddOverlayZone()
        {
            var point = CameraUtils.GetCanvasPoint(UnityEngine.Camera.main.WorldToScreenPoint(unlockBtnRect.position));
            eventInterceptionOverlay.Value.AddField(new OverlayField(new Rect(point.x, point.y, unlockBtnRect.rect.width, unlockBtnRect.rect.height),
                () =>
                {
                    eventInterceptionOverlay.Value.Hide();
                    CanShowUnlockAnim = false;
                    UnlockBtnClick();
                }, null));
        }

        private enum State
        {
            SimpleZoom,
            Interaction,
            Renaming,
            AccessoryChoosing,
            Buying,
        }

        /// <summary>
        /// Holds the zoom target and interactor; every State assignment raises StateChanged, even
        /// when the value does not change.
        /// </summary>
        private class Info
        {
            public AnimalView owner;
            public WishInteractor interactor;
            public event Action StateChanged = () => { };
            private State state;
            public State State
            {
                get
                {
                    return state;
                }
                set
                {
                    state = value;
                    StateChanged();
                }
            }
            public bool HasOwner => owner != null;
            public bool HasInteractor => interactor != null;
            /// <summary>
            /// Reads the controller on each access, so it throws if owner is null.
            /// </summary>
            public bool IsAnimalFullyUpgraded => owner.Controller.IsFullyUpgraded;
        }

        /// <summary>
        /// Hides the unlock button's image while any dialog is shown; OnAllDialogsClosed turns it
        /// back on.
        /// </summary>
        public void OnDialogShawingStarted()
        {
            unlockBtn.GetComponent<Image>().enabled = false;
        }

        public void OnAllDialogsClosed()
        {
            unlockBtn.GetComponent<Image>().enabled = true;
        }
    }
}
