/*
 * Presents the farm level-up reward: stars for the experience levels of the current farm, an
 * animated star on the level just reached, and the diamond and booster reward for that level. Show
 * fills everything in through Init and disables the exit button until ShowEnd enables it again.
 * The rewards are granted when OnCloseClicked runs, after which the trigger system is told the
 * level-up has ended.
 */
using ValroNex.Audio;
using UnityEngine;
using UnityEngine.UI;
using ValroNex.User;
using ValroNex.Farm.Settings;
using ValroNex.Triggers;
using ValroNex.Match3.Boosters;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Match3.Boosters.Settings;
using ValroNex.Farm.Camera;
using Discord;
using UnityDI;

namespace ValroNex.UI
{
    public class LevelUpWindow : WindowBehaviour
    {
        [Dependency] protected UserController userController;
        [Dependency] protected BoosterInventary boosterInventary;
        [Dependency] protected BoosterGraphicSettings boosterGraphicSettings;
        [Dependency] protected FarmExperience farmExperience;
        [Dependency] protected TriggerSystem triggerSystem;
        [Dependency] protected UiManager uiManager;
        [Dependency] protected AudioManager audioManager;
        [Dependency] protected Reference<CameraController> cameraController;

        [SerializeField] private Image[] starsList;
        [SerializeField] private GameObject starAnimated;
        [SerializeField] private Transform trStarParent;
        [SerializeField] private Text txtDiamondCount;
        [SerializeField] private Text txtBoosterCount;
        [SerializeField] private Image imgBooster;
        [SerializeField] private Sprite sprStarActive, sprStarNotActive;

        [SerializeField] private Button exitBtn;

        [GetComponentInChildren] private Animator animator;

        int addDiamondCount;
        int addBoosterCount;
        BoosterType addBoosterType;

        private bool isFirstLevel;

        /// <summary>
        /// Runs dependency injection so the injected fields are ready from Show onward.
        /// </summary>
        protected override void Awake()
        {
            BuildUp();
        }

        public override void Show()
        {
            base.Show();
            Init();
        }

        public void ShowEnd()
        {
            exitBtn.interactable = true;
        }

        void Init()
        {
            var pos_level = userController.NumberFarm;
            var levels = farmExperience.GetExperienceLevels(pos_level);

            int maxStars = levels.Length;
            int level = userController.ExpLevel;

            // A star is lit when its number is below the current level; with level 3 and five
            // stars, stars 1 and 2 are lit and star 3 receives the animated star. level must be
            // between 1 and the length of starsList.
            for (int i = 0; i < maxStars; i++)
            {
                starsList[i].sprite = ((i + 1) < level)
                    ? sprStarActive
                    : sprStarNotActive;
            }

            var parent = starsList[level - 1].gameObject;
            starAnimated.transform.SetParent(parent.transform, false);
            // Copying the slot's size makes the animated star match the star it is parented to.
            starAnimated.GetComponent<RectTransform>().sizeDelta = parent.GetComponent<RectTransform>().sizeDelta;
            starAnimated.transform.localPosition = Vector3.zero;

            // The first level of the first farm plays the larger show_big animation.
            isFirstLevel = pos_level == 1 && level == 1;

            starAnimated.GetComponent<Animator>().SetTrigger(!isFirstLevel ? "show" : "show_big");

            // Rewards are stored here and added to the user's diamonds and booster inventory in
            // OnCloseClicked.
            addDiamondCount = farmExperience.GetRewardDiamondCount(pos_level, level);
            addBoosterCount = farmExperience.GetRewardBoosterCount(pos_level, level);
            addBoosterType = farmExperience.GetRewardBoosterType(pos_level, level);

            txtDiamondCount.text = addDiamondCount.ToString();
            txtBoosterCount.text = addBoosterCount.ToString();

            var reward_booster_type = farmExperience.GetRewardBoosterType(pos_level, level);
            imgBooster.sprite = boosterGraphicSettings.GetBoosterSprite(reward_booster_type);

            exitBtn.interactable = false;

            animator.SetTrigger("show");

            audioManager.PlaySound("farm_level_up");
        }

        public void OnCloseClicked()
        {
            userController.AddDiamonds(addDiamondCount, "levelup");
            boosterInventary.AddBooster(addBoosterType, addBoosterCount, "levelup");
            Close(() =>
            {
            });
            triggerSystem.NotifyEventHappened(TriggerEvents.farm_level_up_ended);
        }
    }
}
