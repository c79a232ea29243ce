/*
 * Shows the start screen for the level currently started in the match-3 controller, and styles it
 * for normal or hard difficulty. Awake injects dependencies, loads the two title formats and wires
 * the play button to the controller. Show fills the header sprite, background colours and title by
 * difficulty, then refreshes the booster section and, optionally, the rewards section. It also
 * optionally plays a dog greeting and turns on the attention animator. Close and BuildFrom mirror
 * this: Close deactivates the dog, and BuildFrom copies state from another window's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using Discord;

using ValroNex.UI;
using ValroNex.Triggers;
using ValroNex.Match3.UI.StartLevel;
using ValroNex.UI.AttentionCatching;

using System;

namespace ValroNex.Match3
{
    public class Match3LevelWindow : WindowBehaviour
    {
        /// <summary>
        /// Fields marked [Dependency] are read only after Awake has called BuildUp, so no method
        /// below should run before Awake.
        /// </summary>
        [Dependency]
        protected IMatch3Controller match3Controller;
        [Dependency]
        protected TriggerSystem triggerSystem;
        [Dependency]
        protected Reference<DogUIPreview> dogUIPreview;

        [GetComponent(ComponentLocation.Self)]
        protected Animator animator;

        [SerializeField]
        protected AnimatorAttention attention;

        [SerializeField]
        protected BoostersSectionBehaviour boosters;
        [SerializeField]
        protected RewardsSectionBehaviour rewards;

        [SerializeField]
        protected Image header;
        [SerializeField]
        protected Text levelTitle;
        [SerializeField]
        protected Outline levelTitleOutline;
        [SerializeField]
        protected Button exitButton;
        [SerializeField]
        protected Button playButton;

        /// <summary>
        /// Each normal/hard pair of sprites and colours below is chosen in one place by the same
        /// isHardselected flag computed in Showlevel.
        /// </summary>
        [SerializeField]
        Sprite normalLevelHeaderBack;
        [SerializeField]
        Sprite hardLevelHeaderBack;

        [SerializeField]
        Color backNormalLevelColor;
        [SerializeField]
        Color backHardLevelColor;
        /// <summary>
        /// Every Graphic in this array gets the same background colour; an empty array leaves the
        /// background untouched.
        /// </summary>
        [SerializeField]
        Graphic[] affectedBackground;

        [SerializeField]
        Color normalHeaderTextLevelColor;
        [SerializeField]
        Color hardHeaderTextLevelColor;

        [SerializeField]
        Color normalHeaderTextLevelOutlineColor;
        [SerializeField]
        Color hardHeaderTextLevelOutlineColor;

        /// <summary>
        /// This flag gates all three dog calls, so dogUIPreview.Value is read only when it is set.
        /// </summary>
        [SerializeField]
        bool needShowDog;
        /// <summary>
        /// This flag gates the rewards section both in Show and in BuildFrom.
        /// </summary>
        [SerializeField]
        bool needShowReward;

        /// <summary>
        /// These are loaded once in Awake and used as string.Format patterns whose {0} receives the
        /// level index.
        /// </summary>
        string normalLevelFormat;
        string hardLevelFormat;

        protected override void Awake () {
            base.Awake ();
            BuildUp ();
            InitializeLevelFormats();
            // The listener is added only in Awake, so repeated Show calls do not stack extra
            // GoToMatch handlers.
            playButton.onClick.AddListener (GoToMatch3);
        }

        void InitializeLevelFormats(){
            normalLevelFormat = Strings.Get("start_level_level");
            hardLevelFormat = Strings.Get("start_level_hard_level");
        }

        void GoToMatch3(){
            match3Controller.GoToMatch ();
        }

        public override void Show(){
            base.Show ();
            // The level is drawn before the attention animator starts, so the animation runs over
            // finished content.
            Showlevel ();
            ShowDogAnimation();
            attention.TurnOn();
        }

        public override void Close(Action onClose = null){
            // The dog is deactivated after the base close has been requested, whether or not
            // onClose is given.
            base.Close (onClose);
            DeactivateDog();
        }

        void Showlevel()
        {
            Match3Level level = match3Controller.StartedLevel;
            // Only DifficultyLevel.Hard counts as hard; any other difficulty value gets the normal
            // styling.
            bool isHardselected = match3Controller.LevelDifficulty == DifficultyLevel.Hard;

            ShowRewards();
            boosters.ShowBoosters();

            header.sprite = isHardselected ? hardLevelHeaderBack : normalLevelHeaderBack;
            ShowBackground(isHardselected);
            ShowLevelText(isHardselected, level.Index);

            // The trigger system is notified with value 1 on every Show, not only on the first
            // one.
            triggerSystem.NotifyEventHappened(TriggerEvents.saga_level_selected, 1);
        }

        void ShowRewards(){
            if (needShowReward)
                rewards.ShowRewards ();
        }

        void ShowBackground(bool isHard){
            Color color = isHard ? backHardLevelColor : backNormalLevelColor;
            foreach (Graphic affectedElement in affectedBackground)
                affectedElement.color = color;
        }

        void ShowLevelText(bool isHardSelected, int levelIndex)
        {
            string format = isHardSelected ? hardLevelFormat : normalLevelFormat;
            // For example, with a format of "Level {0}" and an index of 7, the title reads "Level
            // 7".
            levelTitle.text = string.Format(format, levelIndex);
            levelTitle.color = isHardSelected ? hardHeaderTextLevelColor : normalHeaderTextLevelColor;

            levelTitleOutline.effectColor = isHardSelected
                                            ? hardHeaderTextLevelOutlineColor
                                            : normalHeaderTextLevelOutlineColor;
        }

        void ShowDogAnimation(){
            if (needShowDog)
                dogUIPreview.Value.ShowGreetingForcibly(DogUIPreview.GreetingAnimations.Random);
        }

        public void OnClickDog()
        {
            if (needShowDog)
                dogUIPreview.Value.OnTapDog ();
        }

        void DeactivateDog(){
            if (needShowDog)
                dogUIPreview.Value.Deactivate();
        }

        /// <summary>
        /// other must carry a Match3LevelWindow, because original is dereferenced below to copy its
        /// title text and exit button state.
        /// </summary>
        public override void BuildFrom (GameObject other) {
            base.BuildFrom (other);
            Match3LevelWindow original = other.GetComponent<Match3LevelWindow>();
            // The booster section ignores other and redraws from the controller, and rewards are
            // redrawn only when needShowReward is set.
            boosters.BuildFrom(other);
            if (needShowReward)
                rewards.BuildFrom(other);
            this.levelTitle.text = original.levelTitle.text;
            this.exitButton.gameObject.SetActive(original.exitButton.gameObject.activeSelf);
            // Unlike Show, this turns on the attention animator without applying difficulty
            // styling or showing the dog.
            attention.TurnOn ();
        }
	}
}
