/*
 * Runs the daily-quest panel. It shows or hides one content object, passes its button clicks and
 * player actions on as events, and keeps the controller's current quest list. Show must be called
 * to load Quests and to set whether the bonus button is visible. OnQuestRegeneration reloads the
 * list without reopening the panel. Timer text comes in from outside through SetTimerValues.
 */
using System;
using Discord;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.DailyQuests
{
    /// <summary>The dog house's panel of daily quests: their progress and rewards, the time to the next ones, the unlock and daily bonus buttons.</summary>
    [InjectableSceneObject]
    public class DailyQuestPanel : BaseMonoBehaviour
    {
        [SerializeField] private GameObject content;
        [SerializeField] private Button unlockButton;
        [SerializeField] private Button dailyBonusButton;
        [SerializeField] private Text timerText;

        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does nothing
        /// instead of throwing a null reference.
        /// </summary>
        public event Action UnlockBtnClicked = delegate { };
        public event Action DailyBonusBtnClicked = delegate { };
        public event Action RewardShown = delegate { };
        public event Action TapBtnClicked = delegate { };
        public event Action RewardCollected = delegate { };

        /// <summary>
        /// These are filled by BuildUp in Awake and are null before then, so Show and
        /// OnQuestRegeneration need Awake to have run.
        /// </summary>
        [UnityDI.Dependency] protected DailyQuestController controller;
        [UnityDI.Dependency] protected ValroNex.Farm.DailyBonus.DailyBonusInfo dailyBonusInfo;

        public bool IsShown { get; private set; }
        public bool FromDailyBonus { get; private set; }
        public string TimerValues { get; private set; }

        private void Awake()
        {
            // BuildUp runs before anything else so that the injected controller and bonus info
            // exist before the first Show.
            BuildUp();
            if (unlockButton != null)
            {
                // The lambda reads the event when the click happens. Handlers added after Awake
                // are still called, which would not hold if the delegate itself were passed in.
                unlockButton.onClick.AddListener(() => UnlockBtnClicked());
            }
            if (dailyBonusButton != null)
            {
                dailyBonusButton.onClick.AddListener(() => DailyBonusBtnClicked());
            }
        }

        public void Show(bool fromDailyBonus)
        {
            FromDailyBonus = fromDailyBonus;
            IsShown = true;
            // Quests holds a snapshot of the controller's list from show time. Only this line and
            // OnQuestRegeneration replace it.
            Quests = controller.DailyQuests;
            if (content != null)
            {
                content.SetActive(true);
            }
            if (dailyBonusButton != null)
            {
                // Bonus availability is checked only when the panel opens. If it changes while the
                // panel is open, the button does not update.
                dailyBonusButton.gameObject.SetActive(dailyBonusInfo.DailyBonusAvailable);
            }
        }

        public void Hide()
        {
            IsShown = false;
            if (content != null)
            {
                content.SetActive(false);
            }
        }

        public void SetTimerValues(string text)
        {
            // The text is stored even when no Text component is assigned, so other code can still
            // read it from TimerValues.
            TimerValues = text;
            if (timerText != null)
            {
                timerText.text = text;
            }
        }

        /// <summary>The quests were generated anew.</summary>
        public void OnQuestRegeneration()
        {
            Quests = controller.DailyQuests;
        }

        public ValroNex.Utils.ReadOnlyArray<DailyQuest> Quests { get; private set; }

        /// <summary>The player takes a finished quest's reward.</summary>
        public void CollectReward(DailyQuest quest)
        {
            // Both events fire only when the quest reports a successful collection, and
            // RewardCollected always fires before RewardShown.
            if (quest.CollectReward())
            {
                RewardCollected();
                RewardShown();
            }
        }

        /// <summary>The player taps the dog.</summary>
        public void TapDog()
        {
            TapBtnClicked();
        }
    }
}
