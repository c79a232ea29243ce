/*
 * Keeps the player's persisted UserState behind properties whose setters write to Data and call
 * Save at once, so each change is stored immediately. AddDiamonds and SpendDiamonds change
 * diamonds, log analytics and raise DiamondsChanged; a spend the balance can't cover opens the
 * mini bank and retries after a purchase. Experience is capped at the last threshold of the
 * current farm's levels, and UpdateExpLimits turns it into a level and a min/max band. The
 * Migration_1_0_2 methods reload, rescale and rebuild the state.
 */
using System;
using Discord;
using ValroNex.Bank;
using ValroNex.Common;
using ValroNex.Extensions;
using ValroNex.Farm;
using ValroNex.Farm.Settings;
using ValroNex.Triggers;
using ValroNex.UI;
using ValroNex.User.Containers;
using ValroNex.User.UI;
using Opencoding.CommandHandlerSystem;
using UnityDI;

namespace ValroNex.User
{
    [InjectableObject]
    public class UserController : DataController<UserState>
    {
        [Dependency] protected UiManager uiManager;
        [Dependency] protected UserSettingsContainer userSettings;
        [Dependency] protected AvatarDataContainer avatarList;
        [Dependency] protected TriggerSystem triggerSystem;
        [Dependency] protected BankControllerPopupHandler bankPopupHandler;
        [Dependency] protected FarmExperience farmExperience;
        [Dependency] protected Kontagent kontagent;
        [Dependency] protected MigrationEvents MigrationEvents;
        [Dependency("MyFarm")] protected FarmControllerMigrationHandler farmMigrationInfo;

        /// <summary>
        /// Both events start with an empty handler, so they are invoked without null checks.
        /// </summary>
        public event Action<int> DiamondsChanged = (int a) => { };

        public event Action ExpChanged = () => { };
        /// <summary>
        /// base.OnInjected runs first; then migration handlers are attached and console commands
        /// registered.
        /// </summary>
        public override void OnInjected()
        {
            base.OnInjected();
            MigrationEvents.onMigrationBeforeStart += OnMigrationBeforeStart;
            MigrationEvents.onMigrationStart += OnMigrationStart;
            MigrationEvents.onMigrationComplete += OnMigrationComplete;
            CommandHandlers.RegisterCommandHandlers(this);
        }

        public string Name
        {
            get { return Data.name; }
            set
            {
                Data.name = value;
                Save();
            }
        }

        public string Avatar
        {
            get { return Data.avatar; }
            set
            {
                Data.avatar = value;
                Save();
            }
        }

        /// <summary>
        /// .Value throws InvalidOperationException if the stored diamonds are null;
        /// CreateDefaultState always sets them.
        /// </summary>
        public int Diamonds
        {
            get { return Data.diamonds.Value; }
            private set
            {
                Data.diamonds = value;
                Save();
            }
        }

        public int NumberFarm
        {
            // Falls back to farm 1 when no state is loaded or numberFarm is unset, so experience
            // lookups always get a farm number.
            get { return Data==null? 1 : Data.numberFarm??1; }
            private set
            {
                Data.numberFarm = value;
                Save();
            }
        }

        public int MaxFarmNumber => farmExperience.GetFarmCount();

        public int Experience
        {
            get { return Data.countExperience.Value; }
            private set 
            {
                Data.countExperience = value;
                Save();
            }
        }

        public int MinExperience{ get; private set; } = 0;
        public int MaxExperience { get; private set; } = 0;

        public int ExpLevel { get; private set; } = 0;

        public int FailLevelCounter
        {
            get { return Data.failLevelCounter.Value; }
            private set
            {
                Data.failLevelCounter = value;
                Save();
            }
        }

        public bool IsTakenRewardLoginFB
        {
            get { return Data.isTakenRewardLoginFB.Value; }
            set
            {
                Data.isTakenRewardLoginFB = value;
                Save();
            }
        }

        /// <summary>
        /// No range check: the amount is added as given and saved by the setter. Example: a balance
        /// of 50 plus 20 gives 70, and DiamondsChanged receives 70 unless updateUI is false.
        /// </summary>
        public void AddDiamonds(int amount, string location, string transactionId = null, bool updateUI = true)
        {
            Diamonds += amount;
            kontagent.LogEvent("economy", "premium", location, "collect", amount, 
                new KAPremium { diamonds = amount, transactionId = transactionId });
            
            if (updateUI)
            {
                DiamondsChanged(Diamonds);
            }
        }
        
        /// <summary>
        /// An exact spend is allowed (50 of 50 leaves 0). With a balance of 30 against 50, the mini
        /// bank opens with the full price 50 and the method returns false at once. The real outcome
        /// arrives later through onComplete, after a retry that may open the bank again if the
        /// purchase still leaves too little.
        /// </summary>
        public bool SpendDiamonds(int amount, string location, Action<bool> onComplete = null, bool updateUI = true)
        {
            if (Diamonds - amount < 0)
            {
                ShowMiniBank(amount, (bool success) =>
                {
                    if (success)
                    {
                        SpendDiamonds(amount, location, onComplete, updateUI);
                    }
                    else
                    {
                        onComplete?.Invoke(false);
                    }
                });
                return false;
            }

            Diamonds -= amount;
            kontagent.LogEvent("economy", "premium", location, "spend", 
                amount, new KAPremium { diamonds = amount, });
            
            if (updateUI)
            {
                DiamondsChanged(Diamonds);
            } 

            onComplete?.Invoke(true);
            return true;
        }

        /// <summary>
        /// Requires at least one level for the current farm. With thresholds 100, 250, 500, an
        /// experience of 480 plus 50 gives 500, the cap. The return value compares against the
        /// cached ExpLevel, which only UpdateExpLimits sets.
        /// </summary>
        public bool AddExperience(int amount, bool updateUI = true)
        {
            var expLevels = farmExperience.GetExperienceLevels(NumberFarm);
            var maxExperience = expLevels[expLevels.Length - 1].Experience;

            int oldExpLevel = ExpLevel;
            Experience = (Experience + amount) <= maxExperience ? (Experience + amount) : maxExperience;

            UpdateExpLimits();
            if (updateUI)
            {
                ExpChanged();
            }

            return ExpLevel > oldExpLevel;
        }

        /// <summary>
        /// Finds the first threshold above Experience. With thresholds 100, 250, 500 and 120
        /// experience, i is 1, giving the band 100..250 and ExpLevel 1; 50 experience gives 0..100
        /// and level 0. At exactly the cap, ExpLevel becomes the level count (3) with MinExperience
        /// 0. Experience above the cap matches neither branch, so ExpLevel and MaxExperience keep
        /// their previous values.
        /// </summary>
        public void UpdateExpLimits()
        {
            var expLevels = farmExperience.GetExperienceLevels(NumberFarm);
            var maxExperience = expLevels[expLevels.Length - 1].Experience;

            MinExperience = 0;
            if(Experience == maxExperience)
            {
                ExpLevel = expLevels.Length;
                MaxExperience = maxExperience;
                return;
            }
            for (int i = 0; i < expLevels.Length; i++)
            {
                if(Experience < expLevels[i].Experience)
                {
                    MinExperience = i <= 0 ? 0 : expLevels[i-1].Experience;
                    MaxExperience = expLevels[i].Experience;

                    ExpLevel = i;
                    break;
                }
            }     
        }

        public int GetFailLevelCounter()
        {
            return FailLevelCounter;
        }

        /// <summary>
        /// Goes through the FailLevelCounter property, so each increment is saved.
        /// </summary>
        public void IncrementFailLevelCounter()
        {
            FailLevelCounter++;
        }

        public void ResetFailLevelCounter()
        {
            FailLevelCounter = 0;
        }

        public void ShowUserProfile()
        {
            var profile = uiManager.ShowDialogWindow("UserProfile", new WindowOptions()
            {
                Data = CreateUserProfileData(),
            }, TargetDialog.NEW);
        }

        public void ShowMiniBank(int price, Action<bool> onComplete)
        {
            bankPopupHandler.ShowMiniBankPopup(price, onComplete);
        }

        /// <summary>
        /// Avatar must be an id present in AvatarDataContainer; an unknown id makes GetAvatarData
        /// return null, and reading sprite then throws.
        /// </summary>
        private UserProfileData CreateUserProfileData()
        {
            return new UserProfileData()
            {
                name = Name,
                avatar = avatarList.GetAvatarData(Avatar).sprite,
            };
        }

        /// <summary>
        /// Used for a fresh player: copies defaults from UserSettingsContainer and starts with no
        /// failures and the reward not taken.
        /// </summary>
        protected override UserState CreateDefaultState()
        {
            return new UserState
            {
                name = userSettings.Name,
                avatar = userSettings.Avatar,
                diamonds = userSettings.Diamonds,
                numberFarm = userSettings.numberFarm,
                countExperience = userSettings.countExperience,
                failLevelCounter = 0,
                isTakenRewardLoginFB = false
            };
        }

        protected override void Init()
        {
        }

        protected override string componentName => "user";

        #region migrations handling
        
        /// <summary>
        /// When a dialog or tutorial is showing, the window is skipped, not queued.
        /// </summary>
        public void ShowLevelUpWindow()
        {
            if(!uiManager.HasActiveDialogs && !uiManager.IsShowingTutorial)
            {
                uiManager.ShowDialogWindow("LevelUpWindow", WindowOptions.Default, TargetDialog.CURRENT);
            }
        }

        /// <summary>
        /// Loads the stored state before the migration edits it.
        /// </summary>
        private void Migration_1_0_2_BeforeStart()
        {
            Load();
        }
        
        /// <summary>
        /// Rebuilds experience as the sum of the unlocked areas' experience from the MyFarm
        /// handler; for example, areas worth 40 and 60 give 100. This is the only Save among the
        /// migration steps, so it also stores the changes made in Migration_1_0_2_Start.
        /// </summary>
        private void Migration_1_0_2_Complete()
        {
            var unlockedAreas = farmMigrationInfo.GetUnlockedAreas();

            Data.countExperience = 0;
            foreach (var areaInfo in unlockedAreas)
            {
                Data.countExperience += areaInfo.experience;
            }
            
            Save();
        }
        
        /// <summary>
        /// Changes Data without saving. A null diamond count stays null after the multiplication.
        /// </summary>
        private void Migration_1_0_2_Start()
        {
            //2. Множитель на количество алмазов
            Data.diamonds = Data.diamonds * 10;
            //3. Установить номер фермы
            Data.numberFarm  = userSettings.numberFarm;
            //4. Установтить текущий и мин опыт
            Data.countExperience = userSettings.countExperience;
            //5. Сбросить счетчик неудач
            Data.failLevelCounter  = 0;
        }

        #endregion
    }
    
    /// <summary>
    /// Nullable fields: properties that read them with .Value throw when a field is null, while
    /// NumberFarm falls back to 1.
    /// </summary>
    public class UserState
    {
        public int? diamonds;
        public string name;
        public string avatar;
        public int? numberFarm;
        public int? countExperience;
        public int? failLevelCounter;
        public bool? isTakenRewardLoginFB;
    }
    
}
