/*
 * Manages the farm's daily quests. It generates three quests of distinct types, or a fixed mock
 * set on the first generation, keeps them in the persisted DataController state, and regenerates
 * them when a saved timer fires. Game code reports progress through NotifyEventHappened, which
 * only queues the event. After the farm scene loads, a coroutine drains that queue once a second,
 * forwards each event to every quest and saves. Farm loading also wires the quest panel callbacks,
 * finds the dog house view and handles a pending notification. LockOnDogHouse focuses the camera
 * and opens the panel, and UnlockDogHouse reverses those subscriptions and locks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using Discord;
using ValroNex.Audio;
using ValroNex.Common;
using ValroNex.DailyQuests;
using ValroNex.Extensions;
using ValroNex.Farm;
using ValroNex.Farm.Camera;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.UI;
using ValroNex.Match3.Settings;
using ValroNex.Saga;
using ValroNex.SceneLoading;
using ValroNex.Triggers;
using ValroNex.UI;
using ValroNex.Utils;
using IntelliJ.Lang.Annotations;
using Opencoding.CommandHandlerSystem;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace ValroNex.DailyQuests
{
    [InjectableObject(InjectableScope.Scene)]
    public class DailyQuestController : DataController<DailyQuestControllerState>, NotificationInfoService
    {
        [Dependency]
        protected DailyQuestSettings settings;
        [Dependency]
        protected SagaInfo sagaInfo;
        [Dependency]
        protected SerializationProvider serializationProvider;
        [Dependency]
        protected Reference<FarmZoomHandler> farmViewZoom;
        [Dependency]
        protected Reference<FarmViewBuildingsHandler> farmViewBuildings;
        [Dependency]
        protected Reference<CameraController> cameraController;
        [Dependency]
        protected Reference<DailyQuestPanel> dailyQuestPanel;
        [Dependency]
        protected ValroNex.Farm.DailyBonus.DailyBonusInfo dailyBonusInfo;
        [Dependency]
        protected Reference<FarmPanel> farmPanel;
        [Dependency]
        protected SceneLoader sceneLoader;
        [Dependency]
        protected Core core;
        [Dependency]
        protected TriggerSystem triggerSystem;
        [Dependency]
        protected TimerManager timerManager;
        [Dependency]
        protected AudioManager audioManager;
        [Dependency]
        protected RegisterNotificationService registerNotificationsService;
        [Dependency]
        protected PlacementIntegrator placements;
        [Dependency]
        protected Reference<FarmViewEventQueue> farmViewEventQueue;

        /// <summary>
        /// Looked up again by TryFindDogHouse before each camera focus, so it follows the building
        /// currently in the farm view.
        /// </summary>
        private DogBuildingView dogBuildingView;
        /// <summary>
        /// Set by HandleNotification and consumed by TryToHandleNotification on the next farm load,
        /// which opens the quest panel.
        /// </summary>
        private bool notificationWasReceived;
        /// <summary>
        /// Taken from the farm's quest panel on farm load and cleared when another scene loads, so
        /// regeneration off the farm has no panel callback.
        /// </summary>
        private Action onQuestRegeneration;
        
        /// <summary>
        /// Backs HasCompletedQuests. It becomes true when some quest is ready with its reward
        /// unclaimed. It is recomputed on regeneration and reward collection, and the event loop
        /// can only set it to true.
        /// </summary>
        private bool hasCompletedQuest;
        /// <summary>
        /// Set when the random path of RegenerateQuests runs and cleared by ClickDailyQuestButton.
        /// </summary>
        private bool hasNewQuests;

        /// <summary>
        /// Coroutines that StopAllCoroutines may stop: the timer display and the event loop. They
        /// are cleared on core stop or when a non-farm scene loads.
        /// </summary>
        private List<Coroutine> coroutines = new List<Coroutine>();
        /// <summary>
        /// Filled by NotifyEventHappened and drained by the EventQueue coroutine, so event handling
        /// happens in batches on the coroutine and not in the caller.
        /// </summary>
        private Queue<EventQueueData> eventQueue = new Queue<EventQueueData>();
        
        private bool coreStopped;
        
        /// <summary>
        /// Used only by Migration_1_3_2_Start: a proceed level at or above this value triggers
        /// regeneration.
        /// </summary>
        private int MOCK_QUEST_GEN_LEVEL = 6;
        /// <summary>
        /// A proceed level strictly above this value also clears isFirstGeneration, so the
        /// migration produces random quests instead of the mock set.
        /// </summary>
        private int QUEST_GEN_LEVEL = 9;
        
        [Dependency]
        protected MigrationEvents MigrationEvents;

        protected override string componentName => "dailyQuests";

        public bool IsVisible => sagaInfo.ProceedLevel >= settings.VisibleLevel;
        public bool IsActive => sagaInfo.ProceedLevel >= settings.UnlockLevel;
        /// <summary>
        /// Goes negative once the player passes the unlock level, e.g. unlock level 10 and proceed
        /// level 12 give -2.
        /// </summary>
        public int LevelsToUnlock => settings.UnlockLevel - sagaInfo.ProceedLevel;
        public ReadOnlyArray<DailyQuest> DailyQuests { get; private set; }
        public bool QuestsReady => Data.isEnoughQuests;

        public event Action OnDogHouseUnlocked = () => { };

        protected override void Init()
        {
            // The Farm scene may already be active at this point, so sceneLoaded will not fire for
            // it. The farm setup is therefore started directly here as well as from OnSceneLoaded.
            CommandHandlers.RegisterCommandHandlers(this);

            DailyQuests = ReadOnlyArray<DailyQuest>.Create(Data.dailyQuests);
            
            if(SceneManager.GetActiveScene().name.Equals("Farm"))
                core.StartCoroutine(OnFarmLoaded());

            // A saved timer is re-registered with RegenerateQuests as its callback, so expiry
            // during or before this session still regenerates the quests.
            if (Data.timerData != null)
                RestoreTimer();

            SceneManager.sceneLoaded += OnSceneLoaded;
            registerNotificationsService.RegisterService(this, GetType().Name);
            timerManager.Start();

            if (IsRewardsCollected())
                hasCompletedQuest = true;
        }
        
        /// <summary>
        /// Only coroutines recorded in the coroutines list are stopped. The list is emptied so a
        /// second call stops nothing twice.
        /// </summary>
        private void StopAllCoroutines()
        {
            foreach (var cr in coroutines)
            {
                core.StopCoroutine(cr);
            }
            
            coroutines.Clear();
        }
        
        private void OnCoreStopped()
        {
            StopAllCoroutines();
            SceneManager.sceneLoaded -= OnSceneLoaded;
            coreStopped = true;
        }
        
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if(scene.name.Equals("Farm"))
                core.StartCoroutine(OnFarmLoaded());
            else
            {
                // The core-stop handler already stopped the tracked coroutines, so after a core
                // stop this step is skipped.
                if (coroutines.Count > 0 && !coreStopped)
                    StopAllCoroutines();
                    
                onQuestRegeneration = null;
            }
        }

        /// <summary>
        /// Refreshes the panel countdown twice a second. It formats the Hours, Minutes and Seconds
        /// components as two digits each, e.g. 3 h 5 min 9 s shows "03:05:09". It runs until it is
        /// stopped from the coroutines list.
        /// </summary>
        private IEnumerator UpdateTimer()
        {
            while (true)
            {
                if (Data.timerData != null)
                {
                    TimeSpan oTimeSpan = Data.timerData.RemainingTimeSpan;

                    dailyQuestPanel.Value.SetTimerValues($"{oTimeSpan.Hours:00}:{oTimeSpan.Minutes:00}:{oTimeSpan.Seconds:00}");
                }

                yield return new WaitForSeconds(0.5f);
            }
        }

        /// <summary>
        /// Runs one second after the farm scene becomes active, then starts the timer display,
        /// subscribes to the panel's tap and reward events, finds the dog house and regenerates
        /// expired quests. It then queues reward bubbles for quests that are ready but unclaimed.
        /// If the zoom handler is missing during that loop, the coroutine ends early, with no
        /// notification handling and no event loop.
        /// </summary>
        IEnumerator OnFarmLoaded()
        {
            yield return new WaitForSeconds(1);
            coroutines.Add(core.StartCoroutine(UpdateTimer()));
            
            var panel = dailyQuestPanel.Value;
            onQuestRegeneration = panel.OnQuestRegeneration;
            panel.TapBtnClicked += OnAnimalTapped;
            panel.RewardCollected += OnRewardCollected;
            
            TryFindDogHouse();
            
            RegenerateQuestsIfNeeded();
            
            if (Data.isEnoughQuests)
            {
                foreach (var quest in Data.dailyQuests)
                {
                    if (quest.IsReady && !quest.RewardCollected)
                    {
                        //Если только что закончен пробный квест
                        if (triggerSystem.IsTriggerDisposed("tutorial_daily_quest_0"))
                            farmViewEventQueue.Value.AddEvent(new ShowDogHouseBubbleEvent(Farm.UI.Dog.Icon.Reward, Farm.UI.Dog.Priority.Middle));
                        if (farmViewZoom.Value == null)
                            yield break;
                    }
                }
            }
            
            TryToHandleNotification();

            coroutines.Add(core.StartCoroutine(EventQueue()));
        }

        /// <summary>
        /// Once a second it applies every queued event to every quest in order. It saves on every
        /// pass, even when nothing was queued.
        /// </summary>
        private IEnumerator EventQueue()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);

                while (eventQueue.Count > 0)
                {
                    EventQueueData data = eventQueue.Dequeue();

                    foreach (DailyQuest dailyQuest in Data.dailyQuests)
                    {
                        dailyQuest.OnEventHappened(data.evt, data.parameter);
                    }

                    // The completed flag is checked only after the last event of the batch, so
                    // intermediate states within one batch are not evaluated.
                    if(eventQueue.Count == 0 && IsRewardsCollected())
                        hasCompletedQuest = true;
                }
                
                Save();
            }
        }

        /// <summary>
        /// Opens the dog house view with the quest panel once after a notification was received,
        /// then clears the flag so later farm loads do not repeat it.
        /// </summary>
        void TryToHandleNotification()
        {
            if (notificationWasReceived)
            {
                LockOnDogHouse(false, true, new Vector3(-0.42f, -2.5f, 0), 15, () => { }, saveZoom: true);
                notificationWasReceived = false;
            }
        }

        private void OnRewardCollected()
        {
            // Recomputed after a claim, so the flag drops to false once no ready quest has an
            // unclaimed reward.
            hasCompletedQuest = IsRewardsCollected();
            Save();
        }

        private void OnAnimalTapped()
        {
            // Random.Range with int bounds excludes the upper bound, so random is 0, 1 or 2, and
            // the cast selects the animation enum values 10, 11 or 12.
            int random = Random.Range(0, 3);
            var anim = (DogBuildingView.DailyQuestAnimation) (random + 10);
            dogBuildingView.SetDailyQuestAnimation(anim, false);
        }

        void RegenerateQuestsIfNeeded()
        {
            // Regenerates when no timer exists, as on first run or after an inactive regeneration
            // left it null, or when the saved timer has finished.
            if (Data.timerData == null || (Data.timerData != null && Data.timerData.Finished))
            {
                RegenerateQuests();
                
                //Если из триггера, то нужно показывать иконку
                if (triggerSystem.IsTriggerDisposed("tutorial_daily_quest_0"))
                    farmViewEventQueue.Value.AddEvent(new ShowDogHouseBubbleEvent(Farm.UI.Dog.Icon.QuestBlock, Farm.UI.Dog.Priority.Low));
            }
        }

        internal void UnlockFromDogHouse()
        {
            cameraController.Value.UnlockCamera();
        }
        
        TimeSpan GetRemainTimeForNextQuestsGeneration()
        {
            return GetRemainingTime();
        }

        [CommandHandler]
        public void RegenerateQuests()
        {
            Log.Info("Regenerating quests");

            RemoveTimer();

            if (!IsActive)
                return;

            Data.completeReward = InitCompleteReward();
            
            if (Data.isFirstGeneration)
            {
                GenerateMockQuests();
            }
            else
            {
                // ReSharper disable once RedundantCast
                DailyQuest firstQuest = GetRandomDailyQuest(settings.FirstBlockItems);

                // A null quest here means every candidate in the block was forbidden, had no
                // registered class or could not be chosen. GetRandomDailyQuest has already logged
                // the details.
                Check.NotNull(firstQuest, @"First quest generation was failed");
                
                // ReSharper disable once RedundantCast
                DailyQuest secondQuest = GetRandomDailyQuest(settings.SecondBlockItems, firstQuest.Type);
                
                Check.NotNull(secondQuest, @"Second quest generation was failed! First quest type = {0}", firstQuest.Type);
                
                // ReSharper disable once RedundantCast
                DailyQuest thirdQuest = GetRandomDailyQuest(settings.ThirdBlockItems, firstQuest.Type, secondQuest.Type);

                Check.NotNull(thirdQuest, @"Third quest generation was failed! First quest type = {0}; Second quest type = {1}", firstQuest.Type, secondQuest.Type);

                Data.dailyQuests = new[] {firstQuest, secondQuest, thirdQuest};
                Data.isEnoughQuests = true;
                Data.timerData = CreateDefaultTimer();

                DailyQuests = ReadOnlyArray<DailyQuest>.Create(Data.dailyQuests);

                Save();
                
                hasNewQuests = true;
                
                hasCompletedQuest = IsRewardsCollected();

                onQuestRegeneration.TryInvoke();
            }
        }
        
        /// <summary>
        /// Builds one quest per mock settings entry, in settings order and without random choice.
        /// It clears isFirstGeneration so every later regeneration takes the random path.
        /// </summary>
        private void GenerateMockQuests()
        {
            DailyQuestSettings.Item[] items = settings.MockItems;

            int count = items.Length;

            var mockQuests = new DailyQuest[count];

            for (int i = 0; i < count; i++)
            {
                mockQuests[i] = GenerateFromSettings(items[i]);
            }

            Data.dailyQuests = mockQuests;
            Data.isEnoughQuests = true;
            Data.timerData = CreateDefaultTimer();

            DailyQuests = ReadOnlyArray<DailyQuest>.Create(Data.dailyQuests);

            Data.isFirstGeneration = false;
            Save();
        }

        TimerData CreateDefaultTimer()
        {
            return timerManager.CreateTimer(settings.GetDefaultTimeSpan(), RegenerateQuests);
        }
        
        void RestoreTimer()
        {
            timerManager.RestoreTimer(Data.timerData, RegenerateQuests);
        }
        
        void RemoveTimer()
        {
            if (Data.timerData != null)
                timerManager.RemoveTimer(Data.timerData);
            
            Data.timerData = null;
        }

        /// <summary>
        /// Candidates are built from every block entry whose type is not forbidden. An entry is
        /// dropped when no quest class maps to its type or when the quest reports CanBeChosen as
        /// false. One survivor is returned directly, and several give a uniform random pick. With
        /// none, the method logs a report and returns null.
        /// </summary>
        DailyQuest GetRandomDailyQuest(DailyQuestSettings.Item[] settingsItems, params DailyQuestType[] forbiddenTypes)
        {
            List<DailyQuest> avilableQuests = new List<DailyQuest>();

            foreach (DailyQuestSettings.Item x in settingsItems)
            {
                bool forbidden = false;
                foreach (DailyQuestType forbiddenType in forbiddenTypes)
                {
                    if (x.type == forbiddenType)
                    {
                        forbidden = true;
                    }
                }
                if (forbidden)
                    continue;

                DailyQuest temp = GenerateFromSettings(x);
                if (temp != null && temp.CanBeChosen)
                    avilableQuests.Add(temp);
            }

            switch (avilableQuests.Count)
            {
                case 0:
                    GenerationFailedMessage(settingsItems, forbiddenTypes);
                    return null;
                case 1:
                    return avilableQuests[0];
                default:
                    int rnd = Random.Range(0, avilableQuests.Count);
                    return avilableQuests[rnd];
            }
        }

        /// <summary>
        /// Writes, for every block entry, the entry, the quest built from it and whether that quest
        /// can be chosen, then lists the forbidden types, and logs it all as one warning.
        /// </summary>
        private void GenerationFailedMessage(DailyQuestSettings.Item[] settingsItems,
            params DailyQuestType[] forbiddenTypes)
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("Couldn't generate quest for:");

            foreach (DailyQuestSettings.Item x in settingsItems)
            {
                DailyQuest temp = GenerateFromSettings(x);
                builder.AppendLine(x + @" | " + temp + @" Can be chosen?" + (temp != null && temp.CanBeChosen));
            }

            if (forbiddenTypes.Length > 0)
            {
                builder.AppendLine("And forbidden types:");
                foreach (DailyQuestType forbiddenType in forbiddenTypes)
                {
                    builder.AppendLine(forbiddenType.ToString());
                }
            }

            Discord.Log.Warning(builder.ToString());
        }

        /// <summary>
        /// Returns null when the settings map no class to the item's type, or when the created
        /// object is not a DailyQuest.
        /// </summary>
        DailyQuest GenerateFromSettings(DailyQuestSettings.Item settingsItem)
        {
            TypeReference classType = settings.GetQuestClass(settingsItem.type);
            return classType == null ? null : classType.GetObject(settingsItem) as DailyQuest;
        }

        [CommandHandler]
        public void QA_DailyQuestEvent([NotNull] DailyQuestEvent evt)
        {
            NotifyEventHappened(evt);
        }

        /// <summary>
        /// Events are dropped while no quest set exists. Otherwise they wait in the queue until the
        /// next one-second pass of the EventQueue coroutine.
        /// </summary>
        public void NotifyEventHappened(DailyQuestEvent evt, object parameter = null)
        {
            if (Data.isEnoughQuests == false)
                return;

            eventQueue.Enqueue(new EventQueueData { evt = evt, parameter = parameter });
        }

        /// <summary>
        /// Starts with no quests and isEnoughQuests false, so incoming events are ignored until the
        /// first regeneration.
        /// </summary>
        protected override DailyQuestControllerState CreateDefaultState()
        {
            var state = new DailyQuestControllerState();
            state.dailyQuests = new DailyQuest[] {};
            state.isEnoughQuests = false;
            state.timerData = null;
            state.completeReward = null;
            return state;
        }

        protected override void LoadData()
        {
            // The quest converter is added before base.LoadData runs, so it is available to that
            // load.
            serializationProvider.AddConverterType<DailyQuestConverter>();
            base.LoadData();
        }
        
        /// <summary>
        /// Does nothing if the camera is already locking or no dog house view is found. Below the
        /// visible level the dog only barks. Otherwise the camera locks onto the dog house, and
        /// UnlockDogHouse is subscribed to the unlock button and the escape action. The dog
        /// animation is chosen from quest state: Bark if any quest is ready with its reward
        /// unclaimed, else EnterWithQuest if any quest is not ready. When no quests exist or all
        /// rewards are claimed, it picks a random one of three idle animations.
        /// </summary>
        public void LockOnDogHouse(bool instant, bool showDailyQuestPanel, Vector3 offset, float zoom = 30, Action onComplete = null, bool saveZoom = true, bool fromDailyBonus = false)
        {
            if (cameraController.Value.IsLocking)
                return;

            TryFindDogHouse();

            if (dogBuildingView == null)
                return;

            if (!IsVisible)
            {
                dogBuildingView.StartBarking();
                return;
            }

            // instant selects 0.01f instead of 1f for this argument.
            cameraController.Value.LockCamera(
                dogBuildingView.transform.position - offset,
                new Vector3(14.417f, 195.339001f, 0.388000071f),
                zoom,
                instant ? 0.01f : 1f,
                onComplete,
                saveZoom: saveZoom);

            farmViewZoom.Value.OnZoomInBuilding(dogBuildingView);
            
            if (showDailyQuestPanel)
            {
                ShowDailyQuestPanel(fromDailyBonus);
            }

            // Each subscription here is removed by UnlockDogHouse. Pairing every lock with one
            // unlock keeps handlers from stacking up.
            dailyQuestPanel.Value.UnlockBtnClicked += UnlockDogHouse;
            UnityMessageHandler.EscapeActions.Add(UnlockDogHouse);
            dailyQuestPanel.Value.DailyBonusBtnClicked += OpenDailyBonus;

            bool hasAnyCompleteQuest = false;
            bool hasAnyIncompleteQuest = false;

            if (Data.isEnoughQuests)
                foreach (DailyQuest quest in Data.dailyQuests)
                {
                    if (quest.IsReady && !quest.RewardCollected)
                    {
                        hasAnyCompleteQuest = true;
                    }
                    else if (!quest.IsReady)
                    {
                        hasAnyIncompleteQuest = true;
                    }
                }

            dogBuildingView.StartDailyQuests();
            if (hasAnyCompleteQuest)
            {
                dogBuildingView.SetDailyQuestAnimation(DogBuildingView.DailyQuestAnimation.Bark, instantly: false);
            }
            else if (hasAnyIncompleteQuest)
            {
                dogBuildingView.SetDailyQuestAnimation(DogBuildingView.DailyQuestAnimation.EnterWithQuest, instantly: false);
            }
            else
            {
                var otherAnims = new[]
                {
                    DogBuildingView.DailyQuestAnimation.Happy,
                    DogBuildingView.DailyQuestAnimation.Enter1,
                    DogBuildingView.DailyQuestAnimation.Enter2
                };
                dogBuildingView.SetDailyQuestAnimation(otherAnims[Random.Range(0, otherAnims.Length)], instantly: false);
            }

            placements.LogPlacement(KontagentIntegrator.Placement_DailyTaskOpen);
        }
        
        /// <summary>
        /// Same flow as the other overload, but the camera follows the cinematic path named by
        /// cinematicPathKey toward the dog house, and no placement is logged.
        /// </summary>
        public void LockOnDogHouse(string cinematicPathKey, bool showDailyQuestPanel, Vector3 offset, float zoom = 30, Action onComplete = null, bool saveZoom = true, bool fromDailyBonus = false)
        {
            if (cameraController.Value.IsLocking)
                return;

            TryFindDogHouse();

            if (dogBuildingView == null)
                return;

            if (!IsVisible)
            {
                dogBuildingView.StartBarking();
                return;
            }

            cameraController.Value.AnimateByPathInterpolated(cinematicPathKey, 4f, 0.5f, dogBuildingView.transform.position, true, onComplete, Ease.OutSine);

            farmViewZoom.Value.OnZoomInBuilding(dogBuildingView);
            
            if (showDailyQuestPanel)
            {
                ShowDailyQuestPanel(fromDailyBonus);
            }

            dailyQuestPanel.Value.UnlockBtnClicked += UnlockDogHouse;
            UnityMessageHandler.EscapeActions.Add(UnlockDogHouse);
            dailyQuestPanel.Value.DailyBonusBtnClicked += OpenDailyBonus;

            bool hasAnyCompleteQuest = false;
            bool hasAnyIncompleteQuest = false;

            if (Data.isEnoughQuests)
                foreach (DailyQuest quest in Data.dailyQuests)
                {
                    if (quest.IsReady && !quest.RewardCollected)
                    {
                        hasAnyCompleteQuest = true;
                    }
                    else if (!quest.IsReady)
                    {
                        hasAnyIncompleteQuest = true;
                    }
                }

            dogBuildingView.StartDailyQuests();
            if (hasAnyCompleteQuest)
            {
                dogBuildingView.SetDailyQuestAnimation(DogBuildingView.DailyQuestAnimation.Bark, instantly: false);
            }
            else if (hasAnyIncompleteQuest)
            {
                dogBuildingView.SetDailyQuestAnimation(DogBuildingView.DailyQuestAnimation.EnterWithQuest, instantly: false);
            }
            else
            {
                var otherAnims = new[]
                {
                    DogBuildingView.DailyQuestAnimation.Happy,
                    DogBuildingView.DailyQuestAnimation.Enter1,
                    DogBuildingView.DailyQuestAnimation.Enter2
                };
                dogBuildingView.SetDailyQuestAnimation(otherAnims[Random.Range(0, otherAnims.Length)], instantly: false);
            }
        }

        void TryFindDogHouse()
        {
            var building = farmViewBuildings.Value.GetBuildingByType(Farm.Info.BuildingType.DogHouse);
            dogBuildingView = building.GetComponent<DogBuildingView>();
        }

        /// <summary>
        /// Locks the farm panel and disables the dog's simple, new-animal and icon-bubble states.
        /// UnlockDogHouse re-enables all three.
        /// </summary>
        public void ShowDailyQuestPanel(bool fromDailyBonus)
        {
            dailyQuestPanel.Value.Show(fromDailyBonus);
            triggerSystem.NotifyEventHappened(TriggerEvents.daily_quest_opened);
            farmPanel.Value.SetLocked(true);
            dogBuildingView.HideIconBubble();
            dogBuildingView.ChangeAllowingState(Farm.UI.Dog.Type.Simple, false);
            dogBuildingView.ChangeAllowingState(Farm.UI.Dog.Type.NewAnimals, false);
            dogBuildingView.ChangeAllowingState(Farm.UI.Dog.Type.IconBubble, false);
        }
        
        /// <summary>
        /// Reverses LockOnDogHouse: it unsubscribes the three handlers, unlocks the camera, hides
        /// the panel, unlocks the farm panel, returns the dog to static and restores its allowing
        /// states, then raises OnDogHouseUnlocked.
        /// </summary>
        void UnlockDogHouse()
        {
            dailyQuestPanel.Value.UnlockBtnClicked -= UnlockDogHouse;
            UnityMessageHandler.EscapeActions.Remove(UnlockDogHouse);
            dailyQuestPanel.Value.DailyBonusBtnClicked -= OpenDailyBonus;

            cameraController.Value.UnlockCamera();
            dailyQuestPanel.Value.Hide();
            farmPanel.Value.SetLocked(false);
            dogBuildingView.StartStatic();
            
            farmViewZoom.Value.OnZoomOutBuilding();
            
            dogBuildingView.ChangeAllowingState(Farm.UI.Dog.Type.Simple, true);
            dogBuildingView.ChangeAllowingState(Farm.UI.Dog.Type.NewAnimals, true);
            dogBuildingView.ChangeAllowingState(Farm.UI.Dog.Type.IconBubble, true);
            
            OnDogHouseUnlocked();
        }
        
        public bool HasNewQuests()
        {
            return hasNewQuests;
        }

        public bool HasCompletedQuests()
        {
            return hasCompletedQuest;
        }

        public void ClickDailyQuestButton()
        {
            hasNewQuests = false;
        }

        /// <summary>
        /// Hides the quest panel and unlocks the farm panel, and queues the daily bonus event only
        /// when a bonus is available. The camera lock and the panel handlers stay in place until
        /// UnlockDogHouse runs.
        /// </summary>
        void OpenDailyBonus()
        {
            triggerSystem.NotifyEventHappened(TriggerEvents.open_daily_bonus);
            
            dailyQuestPanel.Value.Hide();
            farmPanel.Value.SetLocked(false);
            if (dailyBonusInfo.DailyBonusAvailable)
                farmViewEventQueue.Value.AddEvent(new DailyBonusEvent());
        }

        /// <summary>
        /// True when at least one quest is ready and its reward has not been collected yet.
        /// </summary>
        private bool IsRewardsCollected()
        {
            return DailyQuests.Count(quest => quest.IsReady && !quest.RewardCollected) > 0;
        }

        /// <summary>
        /// Sums only the hours, minutes and seconds components, e.g. 2 h 3 min 4 s gives 7384.
        /// </summary>
        private static int GetSecounds(TimeSpan timeSpan)
        {
            return timeSpan.Hours * 3600 + timeSpan.Minutes * 60 + timeSpan.Seconds;
        }
        
        /// <summary>
        /// Returns an empty list below the unlock level. For example, with 5 h 30 min left it
        /// schedules the one-hour reminder at 16200 s and the new-quests notice at 19800 s, plus a
        /// reward notice after 1 s if an unclaimed ready quest exists.
        /// </summary>
        public List<NotificationInfo> GetNotificationsInfo()
        {
            var notifications = new List<NotificationInfo>();

            if (!IsActive)
                return notifications;

            TimeSpan timeSpanForNextQuestsGeneration = GetRemainTimeForNextQuestsGeneration();

            // Hours > 1 requires an hour component of at least 2, so with 1 h 45 min left no
            // one-hour reminder is scheduled.
            if (timeSpanForNextQuestsGeneration.Hours > 1)
            {
                notifications.Add(new NotificationInfo()
                {
                    notificationType = "one_hour_for_daily_quest",
                    timeInterval = GetSecounds(timeSpanForNextQuestsGeneration.Subtract(TimeSpan.FromHours(1)))
                });
            }

            if (IsRewardsCollected())
            {
                notifications.Add(new NotificationInfo()
                {
                    notificationType = "get_daily_quest_rewards",
                    timeInterval = 1
                });
            }

            notifications.Add(new NotificationInfo()
            {
                notificationType = "new_daily_quests",
                timeInterval = GetSecounds(timeSpanForNextQuestsGeneration)
            });

            return notifications;
        }

        /// <summary>
        /// The notification type is ignored. Any notification makes the next farm load open the
        /// quest panel.
        /// </summary>
        public void HandleNotification(string notificationType)
        {
            notificationWasReceived = true;
        }

        private DailyQuestsCompleteReward InitCompleteReward()
        {
            return new DailyQuestsCompleteReward(settings.GetCompleteRewardSettings());
        }
        
        /// <summary>
        /// Ratio of ready quests to all quests, e.g. 2 ready of 3 gives about 0.667. A ready quest
        /// counts whether or not its reward was collected.
        /// </summary>
        public float GetDailyQuestsProgress()
        {
            var allQuests = DailyQuests;
            var length = allQuests.Length;
            var complete = 0;
            foreach (var quest in allQuests)
            {
                if (quest.IsReady)
                {
                    complete++;
                }
            }
            return complete / (float)length;
        }
        
        public int GetCompleteQuestsCount()
        {
            var allQuests = DailyQuests;
            var length = allQuests.Length;
            var complete = 0;
            foreach (var quest in allQuests)
            {
                if (quest.IsReady)
                {
                    complete++;
                }
            }
            return complete;
        }

        public bool IsCompleteRewardCollected()
        {
            return Data.completeReward.IsCollected;
        }

        /// <summary>
        /// The bonus is granted only when every quest is ready. With 2 of 3 ready the call does
        /// nothing and nothing is saved.
        /// </summary>
        public void CollectCompleteReward()
        {
            var totalCount = DailyQuests.Length;
            var doneCount = GetCompleteQuestsCount();

            if (doneCount == totalCount)
            {
                Data.completeReward.Collect();
                Save();
            }
        }
        
        public DailyQuestsCompleteReward GetCompleteReward()
        {
            return Data.completeReward;
        }

        public void GetDailyQuestsProgress(out int done, out int target)
        {
            var allQuests = DailyQuests;
            var length = allQuests.Length;
            var complete = 0;
            foreach (var quest in allQuests)
            {
                if (quest.IsReady)
                {
                    complete++;
                }
            }
            done = complete;
            target = length;
        }

        /// <summary>
        /// Without a timer, as before the first generation or while the player is below the unlock
        /// level, it reports the full default span from settings.
        /// </summary>
        public TimeSpan GetRemainingTime()
        {
            var timerData = Data.timerData;
            if (timerData != null)
            {
                return Data.timerData.RemainingTimeSpan;
            }
            return settings.GetDefaultTimeSpan();
        }

        /// <summary>
        /// Hooks the core stop, so coroutines are stopped and the scene callback is removed, and
        /// subscribes to the three migration events.
        /// </summary>
        public override void OnInjected()
        {
            base.OnInjected();
            core.onStop += OnCoreStopped;
            
            MigrationEvents.onMigrationBeforeStart += OnMigrationBeforeStart;
            MigrationEvents.onMigrationStart += OnMigrationStart;
            MigrationEvents.onMigrationComplete += OnMigrationComplete;
        }

        private void Migration_1_3_2_BeforeStart()
        {
            Reset();
        }

        /// <summary>
        /// For example, proceed level 7 regenerates with the stored first-generation flag, so it
        /// can produce the mock set, while level 12 forces the random set. Below level 6 nothing is
        /// generated.
        /// </summary>
        private void Migration_1_3_2_Start()
        {
            int proceedLevel = sagaInfo.ProceedLevel;
            if (proceedLevel >= MOCK_QUEST_GEN_LEVEL)
            {
                if (proceedLevel > QUEST_GEN_LEVEL)
                {
                    Data.isFirstGeneration = false;
                }

                RegenerateQuests();
            }
        }

        private void Migration_1_3_2_Complete()
        {
            // Persists whatever the reset and regeneration steps left in the state.
            Save();
        }

        private class EventQueueData
        {
            public DailyQuestEvent evt;
            public object parameter;
        }
    }
}
