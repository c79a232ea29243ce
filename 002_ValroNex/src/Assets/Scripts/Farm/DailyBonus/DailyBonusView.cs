/*
 * Runs the dog's daily bonus mini-game from start to reward. StartDailyBonus hides the HUD and the
 * other dog modes, locks the camera on the dog house and hands StartPlaying to the dog's meeting
 * as its callback. StartPlaying spawns a random pooled toy and shows the progress bar. The panel
 * then drives play through the handler callbacks: each throw sends the toy and the dog to the same
 * random spot, and the finish returns the toy to the pool and has the dog dig up a gift box. When
 * the panel reports the reward as received, the reward is saved and the HUD and camera are
 * restored after short delays.
 */
using System;
using Discord;
using ValroNex.Audio;
using ValroNex.DailyQuests;
using ValroNex.Extensions;
using ValroNex.Farm.Camera;
using ValroNex.Farm.Info;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.Settings;
using ValroNex.Farm.Terrain;
using ValroNex.Farm.UI;
using ValroNex.Farm.UI.Dog;
using ValroNex.GameObjectPooling;
using ValroNex.Wishes;
using ValroNex.Wishes.Rewards;
using UnityDI;
using UnityEngine;
using Time = UnityEngine.Time;
using Random = UnityEngine.Random;
using DogType = ValroNex.Farm.UI.Dog.Type;
using static Discord.Coroutines;
using ValroNex.Triggers;
using ValroNex.User;

namespace ValroNex.Farm.DailyBonus
{
    [InjectableSceneObject]
    public partial class DailyBonusView : BaseMonoBehaviour, DailyBonusPlayingHandler
    {
        [Dependency]
        private DailyBonusRewardHandler rewardHandler;

        [Dependency]
        private Reference<FarmViewResourcesHandler> farmViewResources;

        [Dependency]
        private Reference<FarmViewBuildingsHandler> farmViewBuildings;

        [Dependency]
        private Reference<FarmVisibilityHandler> farmViewIndicators;

        [Dependency]
        private Reference<FarmPanel> farmPanel;

        [Dependency]
        private DailyQuestController dailyQuestController;

        [Dependency]
        private GameObjectPool objectPool;

        [Dependency]
        private TriggerSystem triggerSystem;

        [Dependency]
        private Reference<DailyBonusPanel> dailyBonusPanel;

        [Dependency]
        private Reference<CameraController> cameraController;

        [Dependency]
        private AudioManager audioManager;

        [Dependency]
        private DefaultRewardController rewardController;

        [Dependency]
        private UserController userController;

        /// <summary>
        /// True from StartPlaying until OnPlayingFinished; Update counts idle time only while it is
        /// set.
        /// </summary>
        public bool IsPlaying { get; private set; }
        public DailyBonusToyView CurrentToy { get; private set; }

        private DogBuildingView dogHouse;
        /// <summary>
        /// 0 when no throw is in flight, otherwise the throw target 1–3 shared by the toy and the
        /// dog.
        /// </summary>
        private int currentIndex;
        private GameObject rewardBox;
        private GameObject farmViewGameObject;
        private Action onDailyBonusEndedAction;
        /// <summary>
        /// Keeps the tap reminder to one per idle stretch; each throw clears it so the reminder can
        /// come again.
        /// </summary>
        private bool idleNotificationHappened;
        private float idleTimer;

        private void Awake()
        {
            IsPlaying = false;

            BuildUp();
        }

        private void Start()
        {
            farmViewGameObject = FindObjectOfType<FarmView>().gameObject;
        }

        private void Update()
        {
            if (!IsPlaying)
            {
                return;
            }

            idleTimer += Time.deltaTime;

            // The reminder fires once the timer passes 5 seconds with no throw, for example on the
            // first frame after 5.02 s.
            if (idleTimer <= 5f || idleNotificationHappened)
            {
                return;
            }

            idleNotificationHappened = true;
            triggerSystem.NotifyEventHappened(TriggerEvents.activate_tap_reminder, 1);
        }

        public void StartDailyBonus(Action onEnded)
        {
            // The cast throws if the dog house building is not a DogBuildingView.
            dogHouse = (DogBuildingView)farmViewBuildings.Value.GetBuildingByType(BuildingType.DogHouse);
            onDailyBonusEndedAction = onEnded;

            dailyBonusPanel.Value.Activate(this);
            dailyBonusPanel.Value.RewardReceived += OnRewardReceived;
            dailyBonusPanel.Value.ShowReward += OnShowReward;

            //HUD
            farmPanel.Value.ShopButtonElement.Hide(false);
            farmPanel.Value.Match3ButtonElement.Hide(false);

            // Dog handling 
            dogHouse.ChangeAllowingState(DogType.Simple, false);
            dogHouse.ChangeAllowingState(DogType.NewAnimals, false);
            dogHouse.ChangeAllowingState(DogType.IconBubble, false);
            // Play state is only set up when the meeting calls StartPlaying back.
            dogHouse.StartMeeting(StartPlaying, 0);

            // lock camera
            dailyQuestController.LockOnDogHouse("daily_bonus", false, Vector3.zero, 30f, delegate { dogHouse.StartMeetingActive(); }, true, false);

            // unlock camera
            dailyQuestController.OnDogHouseUnlocked += OnDogHouseUnlocked;

            farmViewIndicators.Value.HideDecorations();
        }

        private void OnDogHouseUnlocked()
        {
            // Unsubscribes before invoking, so one start ends the bonus at most once even if the
            // event fires again.
            dailyQuestController.OnDogHouseUnlocked -= OnDogHouseUnlocked;
            onDailyBonusEndedAction.TryInvoke();
        }

        private void StartPlaying()
        {
            // Clears any state left from a previous round before the first throw.
            currentIndex = 0;
            CurrentToy = null;
            dogHouse.StartDailyBonus();

            ShowRandomToy();
            ShowProgressBar();

            IsPlaying = true;
            idleNotificationHappened = false;
            idleTimer = 0;

            triggerSystem.SetStringParameter(TriggerStringParameters.interaction_type, "daily_bonus");
            triggerSystem.SetBoolParameter(TriggerBoolParameters.is_ready_for_interaction, true);
        }

        private void ShowRandomToy()
        {
            var toys = Enum.GetValues(typeof(Toy));
            // Random.Range with integers excludes the maximum, so with three toys it yields 0–2
            // and each toy is equally likely.
            var randomToy = (Toy)toys.GetValue(Random.Range(0, toys.Length));
            var simpleDog = dogHouse.GetComponentInChildren<DogBuildingReplacer>().SimpleDog;

            // The pool key comes from the enum name, so Ball gives "DailyBonus_Ball" and every Toy
            // value needs a matching pool entry. farmViewGameObject is set in Start, so this must
            // run after Start.
            CurrentToy = objectPool.Get<DailyBonusToyView>(string.Format("DailyBonus_{0}", randomToy), farmViewGameObject.transform);
            CurrentToy.SetSpawnTransform(simpleDog);
        }

        private void ShowProgressBar()
        {
            dailyBonusPanel.Value.Show(4);
        }

        public void OnPlayingStarted()
        {
        }

        public void OnPlayingProgress(Action onFinish)
        {
            idleTimer = 0;
            idleNotificationHappened = false;
            // Random.Range(1, 4) yields 1, 2 or 3. The same index goes to both the toy and the dog
            // so they aim at the same spot.
            currentIndex = Random.Range(1, 4);
            audioManager.PlaySound("farm_daily_toy_thrown", false, null);

            // The throw and the catch begin only after the toy has reached its throw position;
            // onFinish goes to the toy so the panel learns when the throw ends.
            CurrentToy.StartMoveToThrow(
                () =>
                {
                    CurrentToy.StartThrow(currentIndex, onFinish);
                    dogHouse.StartCatching(currentIndex);
                }
            );
        }

        public void OnPlayingFinished(bool success)
        {
            // Stops the idle timer in Update before the digging and reward steps.
            IsPlaying = false;
            
            // CurrentToy is the toy set by StartPlaying; it is returned to the pool before the
            // reference is dropped.
            objectPool.Put(CurrentToy.gameObject);
            CurrentToy = null;
            currentIndex = 0;
            // ShowGift runs when the dog has finished digging.
            dogHouse.StartDailyBonusDigging(ShowGift);

            triggerSystem.AddToSet(TriggerSetParameters.used_interaction_tutorials, "daily_bonus");
        }

        private void ShowGift()
        {
            rewardBox = objectPool.Get("DailyBonusBox", farmViewGameObject.transform);
            // Places the box 3.5 units along x and 6.5 along z from the dog house, at the same
            // height.
            rewardBox.transform.position = dogHouse.transform.position + new Vector3(3.5f, 0f, 6.5f);

            // The reward is chosen when the gift appears but only saved in OnRewardReceived.
            dailyBonusPanel.Value.ShowGift(rewardHandler.ChooseReward(), rewardBox.GetComponent<Animator>());
            audioManager.PlaySound("farm_db_show_reward", false, null);
        }

        private void OnRewardReceived()
        {
            farmViewResources.Value.GatherResources();

            rewardHandler.SaveReward();

            // The box goes back to the pool only after the reward is saved.
            objectPool.Put(rewardBox);
            rewardBox = null;

            // Leaves 1 second after the reward before the cooldown icon starts.
            DoAfterDelay(1f, CompleteDailyBonus);
        }

        private void CompleteDailyBonus()
        {
            // The panel is hidden and the HUD and camera restored 0.5 s after the cooldown icon
            // reports it is done.
            dailyBonusPanel.Value.ShowCooldownIcon(
                () =>
                {
                    DoAfterDelay(0.5f,
                        () =>
                        {
                            dailyBonusPanel.Value.Hide();
                            cameraController.Value.UnlockCameraWithoutMoving();
                            //HUD
                            farmPanel.Value.ShopButtonElement.Show(false);
                            farmPanel.Value.Match3ButtonElement.Show(false);

                            dailyQuestController.LockOnDogHouse(
                                false,
                                true,
                                new Vector3(-0.42f, -2.5f, 0f),
                                15f,
                                () => { },
                                false,
                                true);

                            farmViewIndicators.Value.ShowHiddenGameObjects();
                            farmViewIndicators.Value.ShowDecorations();
                        }
                    );
                }
            );
        }

        /// <summary>
        /// Every value here is a candidate for the random toy and needs its own pool entry.
        /// </summary>
        private enum Toy
        {
            Stick,
            Ball,
            Frisbee
        }
    }
}
