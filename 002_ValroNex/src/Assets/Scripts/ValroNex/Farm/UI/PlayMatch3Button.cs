/*
 * Drives the farm screen's button that starts the next saga level: a click runs the OnClick hook,
 * then asks the saga to start its proceed level. Each frame while enabled, Update turns the
 * attention effect on only if the button is interactable and either ForceAllowAttention is set or
 * all of these hold: the terrain has no coins, the farm panel is unlocked and interactable, the
 * tutorial panel is hidden, and no dialog is active. The sprites fed to the attention effect are
 * rebuilt at Start, and again whenever the active wish or the saga changes while the button is
 * enabled. ShowNextLevel shows the button, refreshes the level number, special-level icon and hard
 * frame, and forces attention on.
 */
using Discord;
using ValroNex;
using UnityEngine.Events;
using System;
using ValroNex.Farm.Terrain;
using ValroNex.Match3;
using ValroNex.Match3.Settings;
using ValroNex.Saga;
using ValroNex.UI;
using ValroNex.UI.AttentionCatching;
using ValroNex.Wishes;
using System.Collections.Generic;
using ValroNex.Tutorial;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Farm.UI
{
	[RequireComponent(typeof(Button))]
	[RequireComponent(typeof(Animator))]
	public class PlayMatch3Button : BaseMonoBehaviour, PlayMatch3, IDependent
	{
		#region Dependencies

		[Dependency]
		private IMatch3Controller match3Ctrl;

		[Dependency]
		protected ResourceIcons resourceIcons;

		[Dependency]
		protected SagaModificator saga;

		[Dependency]
		protected Reference<TerrainGrid> terrain;

		[Dependency]
		protected UiManager uiManager;

		[Dependency]
		protected WishController wishController;

		[Dependency]
		protected DifficultyConfiguration difficultyConfig;

		[Dependency("Farm")]
		protected StrictedResourceSequence strictResourceSequence;

		#endregion

		[SerializeField]
		protected FarmPanel farmPanel;

		[GetComponentInChildren]
		protected Button button;

		[GetComponentInChildren]
		protected Match3ButtonAttention attention;

		[GetComponentInChildren(ChildName = "LevelNumberText")]
		protected Text levelIndex;

		[GetComponentInChildren(ChildName = "RewardImage")]
		protected Image rewardImage;

		[GetComponentInChildren(ChildName = "HardLevelFrame")]
		protected Image hardLevelImage;
		
		[GetComponentInChildren(ChildName = "ToolboxIcon")]
		protected Image toolboxIconImage;

		/// <summary>
		/// Assigned in Start from FindObjectOfType; AllowTutorial reads it on each frame unless an
		/// earlier check in AllowAttention has already decided the result.
		/// </summary>
		private FarmTutorialPanel tutorialPanel;

		/// <summary>
		/// Starts as an empty lambda, so GoNextLevel's null check only matters if a caller assigns
		/// null.
		/// </summary>
		public Action OnClick = () => {};

		public bool interactable
		{
			get
			{
				return button.interactable;
			}
			set
			{
				button.interactable = value;
			}
		}

		private bool AllowFarm
        {
            get
            {
				// True only while the terrain's Coins collection is empty.
				return this.terrain.Value.Coins.Count == 0;
            }
        }

        private bool AllowFarmPanel
        {
            get
            {
				return this.farmPanel.IsUnlocked && this.farmPanel.IsInteractable;
            }
        }

        private bool AllowTutorial
        {
            get
            {
				return !this.tutorialPanel.IsShowing;
            }
        }

        private bool AllowUiManager
        {
            get
            {
				return !this.uiManager.HasActiveDialogs;
            }
        }

        private bool AllowAttention
        {
            get
            {
				// Short-circuits: when forced, none of the four checks runs; otherwise they run in
				// order and all must be true.
				return this.ForceAllowAttention || (this.AllowFarm && this.AllowFarmPanel && this.AllowTutorial && this.AllowUiManager);
            }
        }

        /// <summary>
        /// Set to true only by ShowNextLevel and never reset here, so once it is set, attention
        /// depends only on the button being interactable.
        /// </summary>
        public bool ForceAllowAttention
        {
            get; set;
        }

        private void Awake()
        {
            BuildUp();
        }

        #region IInjectable

        public void OnInjected()
        {

        }

        #endregion

        #region MonoBehaviour methods

        /// <summary>
        /// Paired with OnDisable so that the two handlers are attached only while the component is
        /// enabled.
        /// </summary>
        void OnEnable()
		{
			this.wishController.ActiveWishChanged += this.UpdateWishIcons;
			this.saga.Modified += this.UpdateWishIcons;
		}

		void OnDisable()
		{
			// Switches the effect off before unsubscribing, so a disabled button doesn't keep a
			// running attention effect.
			this.attention.TurnOff();
			this.wishController.ActiveWishChanged -= this.UpdateWishIcons;
			this.saga.Modified -= this.UpdateWishIcons;
		}

        /// <summary>
        /// Chooses sprites by priority. Strict sequence data for the proceed level wins: if either
        /// of its resources is Toolbox, only the toolbox sprite is used; otherwise the simple and
        /// then the extra resource are added, skipping Nothing. Without data, the active wish's
        /// resource is used, or failing that the inactive resource; if both are Nothing, the list
        /// is empty.
        /// </summary>
        private void UpdateWishIcons()
        {
            // Read before the data check, so ActiveWish is dereferenced even when strict data
            // decides the icons.
            Resource icon = wishController.ActiveWish.ResourceType;

            var data = strictResourceSequence.GetDataForLevel(saga.ProceedLevel);

            var list = new List<Sprite>();

            if (data != null)
            {
                if (data.SimpleResource == Resource.Toolbox || data.ExtraResource == Resource.Toolbox)
                {
                    list.Add(resourceIcons.GetSprite(Resource.Toolbox));
                }
                else
                {
                    if (data.SimpleResource != Resource.Nothing)
                    {
                        list.Add(resourceIcons.GetSprite(data.SimpleResource));
                    }

                    if (data.ExtraResource != Resource.Nothing)
                    {
                        list.Add(resourceIcons.GetSprite(data.ExtraResource));
                    }
                }
            }
            else if (icon != Resource.Nothing)
            {
                list.Add(resourceIcons.GetSprite(icon));
            }
            else
            {
                Resource icon2 = wishController.InactiveResource;
                if (icon2 != Resource.Nothing)
                {
                    list.Add(resourceIcons.GetSprite(icon2));
                }
            }

            attention.Init(list.ToArray());
        }

        void Start()
		{
			// Looked up here rather than in Awake, so the panel only has to exist by Start.
			this.tutorialPanel = GameObject.FindObjectOfType<FarmTutorialPanel>();
			// Added in Start rather than OnEnable, so the listener is registered once for the
			// component's lifetime.
			this.button.onClick.AddListener(this.GoNextLevel);
			// Initial build, because OnEnable only subscribes and the events may not fire before
			// the button is first seen.
			UpdateWishIcons();
		}

		public void GoNextLevel()
		{
			if (this.OnClick != null)
			{
				this.OnClick();
			}
			saga.StartProceedLevel(true);
		}

		protected void Update()
        {
			if (this.interactable && this.AllowAttention)
            {
                attention.TurnOn();
            }
            else
            {
                attention.TurnOff();
            }
        }

        public void UpdateData()
        {
            CheckSpecialLevel();
            // The number and toolbox icon are set first, then the hard frame; the two are
            // independent of each other.
            UpdateHardLevel();
        }

        private void UpdateHardLevel()
        {
            // The frame shows only when the Default-type difficulty at the proceed level is
            // exactly Hard.
            bool isHard = difficultyConfig[LevelType.Default, saga.ProceedLevel] == DifficultyLevel.Hard;
            hardLevelImage.gameObject.SetActive(isHard);
        }
        
        private void CheckSpecialLevel()
        {
            var data = strictResourceSequence.GetDataForLevel(saga.ProceedLevel);
            
            // Only SimpleResource is checked here, and both Secateurs and Toolbox count. For
            // example, Simple=Secateurs hides the number and shows the toolbox icon.
            if ( data != null && (data.SimpleResource == Resource.Secateurs || data.SimpleResource == Resource.Toolbox) )
            {
                levelIndex.gameObject.SetActive(false);
                toolboxIconImage.gameObject.SetActive(true);
            } 
            else 
            {
                levelIndex.gameObject.SetActive(true);
                levelIndex.text = saga.ProceedLevel.ToString();
                toolboxIconImage.gameObject.SetActive(false);
            }
        }

        #endregion

        #region PlayMatch3 implementation

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void ShowNextLevel()
        {
            Show();
            UpdateData();
			// Set after the refresh, so the next Update turns attention on even while other
			// screens block it, provided the button is interactable.
			this.ForceAllowAttention = true;
        }

        #endregion
    }
}
