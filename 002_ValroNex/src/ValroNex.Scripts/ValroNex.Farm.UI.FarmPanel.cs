/*
 * Drives the farm screen HUD: it shows horseshoes, diamonds, lives with their refill or
 * infinite-lives timer, and experience progress, and exposes lock, hide and edit-mode switches to
 * other code. Awake injects dependencies and hides the shop button until saga progress passes its
 * unlock level. Start subscribes to saga, inventory, user and dialog-manager events and pushes the
 * current values once, and OnDestroy removes those same subscriptions. Lives are polled every
 * frame, but only after Init has set Initialized. The last shown values are cached so the Mock
 * methods can display an offset from them without touching the models.
 */
namespace ValroNex.Farm.UI
{
    using global::Discord;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityDI;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using Match3;
    using DG.Tweening;
    using SceneLoading;
    using Triggers;
    using Inventories;
    using Saga;
    using Wishes;
    using Events;
    using ValroNex.Farm.Settings;
    using ValroNex.UI;
    using ValroNex.UI.AttentionCatching;
    using ValroNex.Tutorial;
    using ValroNex.Events.UI;
    using ValroNex.User;
    [InjectableSceneObject]
    public class FarmPanel : BaseMonoBehaviour
    {
        /// <summary>
        /// Each event starts with an empty handler, so invoking it does not depend on anyone having
        /// subscribed.
        /// </summary>
        public event Action ShopBtnClicked = () => { };
        public event Action CoinBtnClicked = () => { };
        public event Action DiamondBtnClicked = () => { };
        public event Action SocialBtnClicked = () => { };

        public UiElement ShopButtonElement
        {
            get { return shopButton; }
        }

        public UiElement Match3ButtonElement { get { return match3ButtonElement; } }
        public UiElement RefarmButtonElement { get { return refarmButton; } }
        public UiElement TopPanel { get { return refarmButton; } }
        public PhotoButton PhotoButton { get { return photoButton; } }
        public AttentionCatcher ShopButtonAttention { get { return shopButtonAttention; } }

        /// <summary>
        /// Reads the same interactable flag that both SetLocked and SetEnableEditMode write, so
        /// entering edit mode also makes this report false.
        /// </summary>
        public bool IsUnlocked {
            get { return EditModeDisableGroup.interactable; }
        }

        public bool IsInteractable {
            get { return canvasGroup.interactable; }
        }

        public AttentionCatcher NotificationAttention {
            get { return notificationAttention; }
        }

        /// <summary>
        /// Becomes true only in Init; until then UpdateDatas skips the per-frame lives refresh.
        /// </summary>
        public bool Initialized { get; private set; }


        [SerializeField]
        CanvasGroup EditModeDisableGroup;

        [SerializeField]
        private Text MoneyText;

        [SerializeField]
        private Text DeamondText;

        [SerializeField]
        private Button OpenBankButton;

        [SerializeField]
        Text LivesTimerText;

        [SerializeField]
        Text LivesText;

        [SerializeField]
        GameObject LivesPlusObj;

        [SerializeField]
        Button experienceButton;

        [SerializeField]
        Text ExperienceCountText;

        [SerializeField]
        Image ExperienceProgressbar;

        [SerializeField]
        Text LevelNumberText;

        [SerializeField]
        private FacebookLoginButton fbButton;

        [SerializeField]
        private NotificationIndicator ShopNotificationIndicator;

        [SerializeField]
        NotificationIndicator AchievementsNotificationIndicator;

        [Dependency]
        protected SceneLoader sceneLoader;

        [Dependency]
        protected SagaModificator saga;

        [Dependency]
        protected IMatch3Controller match3Controller;

        [Dependency]
        protected UserController UserController;

        [Dependency]
        protected UiManager uiManager;

        [Dependency]
        protected TriggerSystem triggerSystem;

        [Dependency]
        protected FarmSettings farmSettings;

        [Dependency]
        protected FarmExperience farmExperience;

        [Dependency]
        protected ResourceInventoryController resourceInventory;

        /// <summary>
        /// The GetComponent fields are filled by BuildUp in Awake; several point at the same child,
        /// e.g. "ShopButton" supplies both shopButton and shopButtonAttention.
        /// </summary>
        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children)]
        PlayMatch3 Match3Button;

        [GetComponent(ComponentLocation.Self)]
        CanvasGroup canvasGroup;

        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "Match3ArchiveButton")]
        protected Button match3ArchiveButton;

        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "Bar")]
        protected Image experienceBar;

        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "ShopButton")]
        protected UiElement shopButton;

        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "ShopButton")]
        protected AttentionCatcher shopButtonAttention;

        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "Match3Button")]
        protected UiElement match3ButtonElement;

        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "Match3ArchiveButton")]
        protected UiElement refarmButton;

        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "PhotoButton")]
        protected PhotoButton photoButton;

        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "AddExpForEditor")]
        protected Button AddExpForEditor;

        [GetComponentInChildren(ChildName = "NotificationBack")]
        AttentionCatcher notificationAttention;

        [SerializeField]
        GoToEventPanelBehaviour goToEventPanel;

        /// <summary>
        /// Remembers the last requested state so repeated calls with the same value return early.
        /// </summary>
        private bool isItEditMode;

        /// <summary>
        /// Disables the edit-mode group and the match-3 button while editing, with no fade, unlike
        /// SetLocked.
        /// </summary>
        public void SetEnableEditMode(bool isEnable) {
            if (isItEditMode == isEnable) {
                return;
            }

            isItEditMode = isEnable;

            EditModeDisableGroup.interactable = !isEnable;

            Match3Button.interactable = !isItEditMode;
        }

        /// <summary>
        /// BuildUp must run first because IsAllowShowShopButton reads the injected saga and
        /// farmSettings.
        /// </summary>
        protected void Awake() {
            BuildUp();

            if (!IsAllowShowShopButton()) {
                ShopButtonElement.Hide(false);
            }
        }

        void Start() {
            // Called once before subscribing so the match-3 button shows current data even if the
            // saga never changes afterwards.
            UpdateSagaData();
            saga.Modified += UpdateSagaData;

            NotificationAttention.TurnOff();

            ConfigureUICallbacks();

            // The Horseshoe resource drives MoneyText through UpdateStars.
            resourceInventory.ResourceChanged[Resource.Horseshoe] += UpdateStars;

            UserController.DiamondsChanged += UpdateDiamonds;
            UserController.ExpChanged += UpdateExperience;


            // Events only fire on change, so the current values are pushed once here.
            UpdateStars(resourceInventory.HorseShoes);
            UpdateDiamonds(UserController.Diamonds);
            UpdateExperience();
            UnityMessageHandler.EscapeActions.Add(OnEscapeBtnClicked);
        }

        /// <summary>
        /// Mirrors every subscription made in Start and ConfigureUICallbacks; a handler added there
        /// needs a matching removal here.
        /// </summary>
        void OnDestroy() {
            UnityMessageHandler.EscapeActions.Remove(OnEscapeBtnClicked);
            saga.Modified -= UpdateSagaData;
            resourceInventory.ResourceChanged[Resource.Horseshoe] -= UpdateStars;
            UserController.DiamondsChanged -= UpdateDiamonds;
            UserController.ExpChanged -= UpdateExperience;
            uiManager.onAllDialogsClosed -= OnAllDialogsClosed;
            uiManager.onDialogShowingStarted -= OnNewDialodShowed;
        }


        void Update() {
            UpdateDatas();
        }

        void UpdateDatas() {

            if (!Initialized) {
                return;
            }
            UpdateLives();
        }

        const string infinitySymbol = "∞";
        /// <summary>
        /// Minutes and seconds are padded to two digits, e.g. 4 min 7 s gives "04:07"; the infinite
        /// format leaves hours unpadded.
        /// </summary>
        const string timerFormat = "{0:00}:{1:00}";
        const string infiniteTimerFormat = "{0:0}:{1:00}:{2:00}";

        /// <summary>
        /// -1 means nothing has been shown yet, so the parameterless UpdateExperience always
        /// refreshes on its first call; a Mock call before any real update adds to -1.
        /// </summary>
        int lastMoney = -1, lastDiamonds = -1, lastLiveCount = -1, lastTimeCount = -1, lastCountExperience = -1;

        public void UpdateStars(int amount) {
            lastMoney = amount;
            MoneyText.text = amount.ToString();
        }

        public void UpdateDiamonds(int amount) {

            lastDiamonds = amount;

            DeamondText.text = amount.ToString();
        }

        /// <summary>
        /// Shows lastMoney plus amount without changing the inventory, e.g. 120 and -20 show 100;
        /// the next real ResourceChanged overwrites it.
        /// </summary>
        public void MockMoneyChange(int amount) {
            UpdateStars(lastMoney + amount);
        }

        public void MockDiamondsChange(int amount) {
            UpdateDiamonds(lastDiamonds + amount);
        }

        public void MockExpChange(int amount) {
            UpdateExperience(lastCountExperience + amount);
        }

        /// <summary>
        /// With infinite lives it shows the infinity symbol and remaining time; otherwise the count
        /// plus either the "full" string or the refill countdown. If TimerData returns null, the
        /// timer text keeps its previous value.
        /// </summary>
        void UpdateLives() {

            if (match3Controller.HasInfiniteLives) {
                LivesText.text = infinitySymbol;

                var span = match3Controller.InfiniteLivesTimer.RemainingTimeSpan;
                // TotalHours is cast to int so whole days stay in the hour figure, e.g. 27 h 3 min
                // 9 s shows "27:03:09".
                LivesTimerText.text = string.Format(FarmPanel.infiniteTimerFormat, (int)span.TotalHours, span.Minutes, span.Seconds);

                return;
            }

            LivesText.text = match3Controller.Lives.ToString();
            if (match3Controller.IsLivesFull()) {
                LivesTimerText.text = Strings.Get("farm_panel_health_full");
            }
            else {
                var data = match3Controller.TimerData();
                if (data != null) {
                    var span = data.RemainingTimeSpan;
                    // Only the Minutes and Seconds components are formatted, e.g. 3 min 9 s shows
                    // "03:09".
                    LivesTimerText.text = string.Format(FarmPanel.timerFormat, span.Minutes, span.Seconds);
                }
            }
        }

        /// <summary>
        /// Used as the ExpChanged handler; skips the redraw when experience equals the last shown
        /// value.
        /// </summary>
        public void UpdateExperience() {
            if (UserController.Experience != lastCountExperience)
                UpdateExperience(UserController.Experience);
        }

        /// <summary>
        /// Shows progress within the current level. Example: Min 100, Max 250, amount 175 gives
        /// expNow 75 and max 150, text "75/150" and fill 0.5. The count text is hidden when expNow
        /// equals max, and the level number is hidden at level 0.
        /// </summary>
        public void UpdateExperience(int amount) {
            lastCountExperience = amount;

            // Must run before Min, Max and ExpLevel are read below so they match the new amount.
            UserController.UpdateExpLimits();

            var max = UserController.MaxExperience - UserController.MinExperience;
            var expNow = lastCountExperience - UserController.MinExperience;
            var levelNumber = UserController.ExpLevel;

            if (expNow == max) {
                ExperienceCountText.gameObject.SetActive(false);
            }
            else {
                ExperienceCountText.gameObject.SetActive(true);
                ExperienceCountText.text = expNow + "/" + max;
            }

            if (levelNumber == 0) {
                LevelNumberText.gameObject.SetActive(false);
            }
            else {
                LevelNumberText.gameObject.SetActive(true);
                LevelNumberText.text = levelNumber.ToString();
            }

            ExperienceProgressbar.fillAmount = (float)expNow / (float)max;
        }

        private void UpdateSagaData() {
            Match3Button.UpdateData();
        }

        public void SetBankLocked(bool locked) {
            OpenBankButton.interactable = !locked;
        }

        /// <summary>
        /// Fades the group to 0 or 1 over 0.5 s and shows or hides the event panel; it writes the
        /// same interactable flag as edit mode but leaves isItEditMode untouched.
        /// </summary>
        public void SetLocked(bool locked) {
            EditModeDisableGroup.interactable = !locked;
            EditModeDisableGroup.DOFade(locked ? 0 : 1, .5f);
            goToEventPanel.SetVisible(!locked);
        }

        public void Init() {
            Initialized = true;
            fbButton.Init();
        }

        /// <summary>
        /// Changes input only, with no visual change; SetHidden below fades instead.
        /// </summary>
        public void SetInteractable(bool state) {
            canvasGroup.interactable = state;
            canvasGroup.blocksRaycasts = state;
        }

        internal void SetHidden(bool hidden) {
            // Stops any running fade first so quick hide/show toggles do not run two tweens on the
            // same alpha.
            canvasGroup.DOKill();

            canvasGroup.DOFade(hidden ? 0 : 1, 0.3f);
            canvasGroup.blocksRaycasts = !hidden;
        }

        public void ShowShopButtonAnim() {
            // Both objects are looked up immediately, so a missing "shop_button" entry or
            // "ButtonUnlockAnim" child throws here rather than inside the delayed callbacks.
            var shopRectTransform = GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("shop_button");
            var shopButtonAnim = shopRectTransform.transform.Find("ButtonUnlockAnim").gameObject;

            // After 0.5 s the attention effect and unlock animation turn on, and 2 s later both
            // turn off.
            DoAfterDelay(0.5f, () => {
                ShopButtonAttention.TurnOn();
                shopButtonAnim.SetActive(true);

                DoAfterDelay(2f, () => {
                    shopButtonAnim.SetActive(false);
                    ShopButtonAttention.TurnOff();
                });
            });
        }

        private bool IsAllowShowShopButton() {
            // Strictly above the unlock level, e.g. an unlock level of 5 shows the button from
            // ProceedLevel 6.
            return saga.ProceedLevel >= farmSettings.ShopButtonUnlockLevel + 1;
        }

        private bool IsAllowShowPhotoButton() {
            var levels = farmExperience.GetExperienceLevels(1);
            return UserController.Experience >= levels[0].Experience;
        }

        void OnEscapeBtnClicked() {
            // Settings unlock at ProceedLevel equal to or above their level; before that, Escape
            // opens the exit window.
            if (saga.ProceedLevel >= farmSettings.SettingsButtonUnlockLevel)
                OnSettingsBtnClick();
            else {
                uiManager.ShowExitWindow();
            }
        }

        public void OnSettingsBtnClick() {
            uiManager.ShowDialogWindow("Options", WindowOptions.Default, TargetDialog.CURRENT);
        }

        public void ShowShop() {
            ShopBtnClicked?.Invoke();
        }

        public void OnCoinPanelClicked() {
            CoinBtnClicked?.Invoke();
        }

        public void OnDiamondPanelClicked() {
            DiamondBtnClicked?.Invoke();
        }

        public void OnSocialPanelClicked() {
            SocialBtnClicked?.Invoke();
        }

        public void OnLifePanelClicked() {
            match3Controller.ShowNoMoreLivesDialog();
        }

        public void OnExperiencePanelClicked() {
            uiManager.ShowDialogWindow("FarmUpdateWindow", WindowOptions.Default, TargetDialog.CURRENT);
        }

        public void AddExperience() {
        }

        public void SetShopNotificationNumber(int number) {
            ShopNotificationIndicator.SetNumber(number);
        }

        public void SetAchieventsNotificationNumber(int number) {
            AchievementsNotificationIndicator.SetNumber(number);
        }

        private void ConfigureUICallbacks() {
            uiManager.onAllDialogsClosed += OnAllDialogsClosed;
            uiManager.onDialogShowingStarted += OnNewDialodShowed;
        }

        /// <summary>
        /// The first-login prompt is turned off while a dialog is showing and back on once all
        /// dialogs close.
        /// </summary>
        void OnNewDialodShowed() {
            fbButton.ActivateFirtsLogin(false);
        }

        void OnAllDialogsClosed() {
            fbButton.ActivateFirtsLogin(true);
        }

        public void ShowBottomButtons() {
            ShopButtonElement.Show(false);

            Match3ButtonElement.Show(false);
        }

        public void ShowNewAnimalsIndicator(bool newShow = true) {
            ShopNotificationIndicator.Show(newShow);
        }

        /// <summary>
        /// Greys out the experience button by tinting its child Images with the button's normal or
        /// disabled color and giving its Texts the same alpha.
        /// </summary>
        public void SetFarmProgressLocked(bool newLock)
        {
            experienceButton.interactable = !newLock;

            var self = experienceButton.gameObject;
            //changing other elements contains in experienceButton
            var images = self.GetComponentsInChildren<Image>(false);
            var colors = experienceButton.colors;
            var curColor = !newLock ? colors.normalColor : colors.disabledColor;
            for (int i = 0; i < images.Length; i++)
            {
                var image = images[i];
                // The button's own image and any image whose name contains "Editor" are left as
                // they are.
                if (image.name.Contains("Editor") || image.gameObject == self)
                    continue;
                image.color = curColor;
            }
            //changing text alpha
            var texts = self.GetComponentsInChildren<Text>(false);
            for (int i = 0; i < texts.Length; i++)
            {
                var text = texts[i];
                var alphaChangedColor = text.color;
                alphaChangedColor.a = curColor.a;
                text.color = alphaChangedColor;
            }
        }
    }
}
