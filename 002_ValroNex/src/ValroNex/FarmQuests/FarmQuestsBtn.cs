/*
 * Shows one farm quest on a HUD button: the quest giver's icon, a mark that appears while the
 * quest is ready or unviewed, and animator states for radiance and a periodic attention pulse. The
 * panel calls UpdateQuest repeatedly; the icon is looked up only when the quest object changes,
 * while the mark and animator parameters refresh on every call. A click opens the quest window
 * once a quest is set.
 */
namespace ValroNex.FarmQuests
{
    using Discord;
    using DG.Tweening;
    using ValroNex.Farm.Info;
    using ValroNex.UI;
    using System;
    using UnityDI;
    using UnityEngine;
    using UnityEngine.Assertions;
    using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    public class FarmQuestsBtn : MonoBehaviour
    {
        [SerializeField]
        Image questGiverImage;

        [SerializeField]
        GameObject markRoot;

        [SerializeField]
        Image markImage;

        [SerializeField]
        Sprite readyMarkSprite;

        [SerializeField]
        Sprite notReadyMarkSprite;

        [Dependency]
        private Reference<FarmQuestIcons> questIcons;

        private FarmQuest quest;

        Animator Animator {
            get { return animator ?? (animator = GetComponent<Animator>()); }
        }

        /// <summary>
        /// Builds up lazily when the reference is still null, so icon lookup also works if
        /// injection has not run yet.
        /// </summary>
        FarmQuestIcons QuestIcons {
            get {
                if (questIcons == null) {
                    BuildUp();
                }
                return questIcons.Value;
            }
        }

        void BuildUp() {
            Discord.Core.BuildUp(this);
        }

        public void Awake() {
            BuildUp();

            Button btn = GetComponent<Button>();
            // Clearing first keeps OnClick from being registered twice on this button.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(OnClick);
        }

        public void UpdateQuest(FarmQuest newQuest) {
            // This is a reference comparison; passing the same quest again skips the icon lookup.
            if (quest != newQuest) {
                quest = newQuest;

                Check.NotNull(quest, "New Quest is null");
                var questGiver = quest.QuestGiver;

                var panelIcon = GetPanelIcon(questGiver);
                Check.NotNull(panelIcon, "Icon for {0} is null", questGiver);
                SetPanelIcon(panelIcon);
            }

            UpdateMark();
        }

        private void OnClick() {
            if (quest == null) {
                return;
            }

            quest.ShowQuestWindow();
        }

        private Sprite GetPanelIcon(AnimalType animalType) {
            var icons = QuestIcons;
            Check.NotNull(icons, "Quest Icons is null");
            return icons.GetPanelIcon(animalType);
        }

        private void SetPanelIcon(Sprite newSprite) {
            Check.NotNull(questGiverImage, "Quest Giver Image is null");
            questGiverImage.sprite = newSprite;
        }

        void UpdateMark() {
            var state = quest.State;
            var isReady = state == FarmQuestState.Ready;
            var isEnoughResources = state == FarmQuestState.EnoughResources;
            markRoot.SetActive(isReady || !quest.IsViewed);
            markImage.sprite = isReady ? readyMarkSprite : notReadyMarkSprite;
            SetRadianceActive(isReady);
            // Pulses at most once per more than 5 s; with updates every 0.5 s the trigger fires
            // about every 5.5 s. The timer starts at creation, so the first pulse also waits past
            // 5 s.
            if (isEnoughResources && IsItTimeToAnimate) {
                AnimateAttention();
            }
        }

        const int AttentionAnimationTimeout = 5;
        Animator animator;

        /// <summary>
        /// The hashes are computed once per instance instead of on each SetTrigger or SetBool call.
        /// </summary>
        readonly int AttentionTrigger = Animator.StringToHash("Attention");
        readonly int RadianceParameter = Animator.StringToHash("Radiance");

        DateTime lastAnimateAttentionTime = DateTime.Now;

        bool IsItTimeToAnimate {
            get {
                return (DateTime.Now - lastAnimateAttentionTime).TotalSeconds > AttentionAnimationTimeout;
            }
        }

        void AnimateAttention() {
            Animator.SetTrigger(AttentionTrigger);
            lastAnimateAttentionTime = DateTime.Now;
        }

        void SetRadianceActive(bool active) {
            Animator.SetBool(RadianceParameter, active);
        }
    }
}
