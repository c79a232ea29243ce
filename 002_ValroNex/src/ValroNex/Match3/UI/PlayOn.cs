/*
 * Drives the play-on window that offers more moves. While the window is active, it refreshes the
 * diamond balance every frame. It shows the Moves booster pack price and the level's goal
 * progress, and its wheel button swaps the main panel for a fortune wheel until OnWheelFortuneHide
 * brings the panel back. Show, Hide and Close keep the wheel in step: the wheel's animator is
 * cached on Hide and restored on the next Show if the wheel is hidden, and Close closes the wheel
 * before the window. Goal indicators are picked and bound once, on the first Show; every later
 * Show only refreshes their counts.
 */
using UnityEngine;
using UnityDI;
using ValroNex.Inventories;
using ValroNex.UI;
using ValroNex.Audio;
using UnityEngine.UI;
using ValroNex.User;
using System;
using ValroNex.Bank;
using ValroNex.Match3.Boosters;
using ValroNex.Triggers;

namespace ValroNex.Match3.UI
{
	public class PlayOn : WindowBehaviour
	{
		[Dependency]
		protected BoosterShop boosterShop;
		[Dependency]
		protected BoosterInventary boosterInventary;
		[Dependency]
		protected UserController userController;
		[Dependency]
		protected TriggerSystem triggerSystem;
		[Dependency]
		protected AudioManager audioManager;
		[Dependency]
		private Discord.Reference<GameState> gameStateRef;
		[Dependency]
		private ResourceIcons resourceIcons;

		[GetComponentInChildren(ChildName = "MainWindow")]
		private Image mainWindow;

		[GetComponentInChildren(ChildName = "Diamond")]
		private Button buyButton;

		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "DiamondText")]
		private Text diamondText;

		[GetComponentInChildren(ChildName = "BoosterPrice")]
		private Text boosterPriceText;

		[Dependency]
		protected BankControllerPopupHandler bankPopupHandler;

		[GetComponentInChildren(ChildName = "Wheel Fortune Button")]
		private Button wheelFortuneButton;
		[GetComponentInChildren(ChildName = "WheelFortune")]
		private WheelFortuneWindow wheelFortune;
		[GetComponentInChildren(ChildName = "Wheel Active")]
		private RectTransform wheelActive;
		[GetComponentInChildren(ChildName = "Wheel Passive")]
		private RectTransform wheelPassive;

		[SerializeField]
		private PlayOnGoalIndicator singleGoalIndicator;
		[SerializeField]
		private PlayOnGoalIndicator firstGoalIndicator;
		[SerializeField]
		private PlayOnGoalIndicator secondGoalIndicator;

		/// <summary>
		/// Null until the first Show, then reused. This means the goal list read on the first Show
		/// is the one shown for the life of this window.
		/// </summary>
		private PlayOnGoalIndicator[] activeIndicators;

		protected override void Awake()
		{
			BuildUp();
			// The wheel gets the passive and active rects as the points it moves between.
			wheelFortune.SetWheelMovePoints(wheelPassive, wheelActive);
			wheelFortuneButton.onClick.AddListener(() => ShowWheelFortune());
			buyButton.onClick.AddListener(() => { NotifySubmit(); Close(); });
		}

		/// <summary>
		/// Polls the balance every frame, so a purchase made elsewhere shows at once.
		/// </summary>
		private void Update()
		{
			UpdateDiamondsCount();
		}

		/// <summary>
		/// The main panel and wheel button stay hidden while the wheel is open; OnWheelFortuneHide
		/// turns both back on.
		/// </summary>
		private void ShowWheelFortune()
		{
			mainWindow.gameObject.SetActive(false);
			wheelFortuneButton.gameObject.SetActive(false);
			wheelFortune.Show();
		}

		public void OnWheelFortuneHide()
		{
			wheelFortuneButton.gameObject.SetActive(true);
			mainWindow.gameObject.SetActive(true);
			ShowBuyPanel();
		}

		public override void Show()
		{
			base.Show();
			// Restores only when the wheel is hidden, pairing with CacheAnimator in Hide.
			if (wheelFortune.IsHidden)
			{
				wheelFortune.RestoreAnimator();
			}

			PlayShowSound();

			ShowGoals();

			boosterPriceText.text = boosterShop.GetPrice(Match3.Boosters.BoostersPack.BoosterPackType.Moves).ToString();
			ShowBuyPanel();
			// Reports one play_on_opened event each time the window is shown.
			triggerSystem.NotifyEventHappened(TriggerEvents.play_on_opened, 1);
		}

		public override void Hide(Action onHide = null)
		{
			// The wheel animator is cached before this object is deactivated, so Show can restore
			// it later.
			wheelFortune.CacheAnimator();
			gameObject.SetActive(false);
			base.Hide(onHide);
		}

		public void ShowBuyPanel()
		{
			buyButton.gameObject.SetActive(true);
		}

		public void HideBuyPanel()
		{
		}

		public override void Close(Action onCancel = null)
		{
			wheelFortune.OnClose();
			base.Close(onCancel);
		}

		public void UpdateDiamondsCount()
		{
			diamondText.text = userController.Diamonds.ToString();
		}

		public void PlayShowSound()
		{
			audioManager.PlaySound("wheel_fortune_show");
		}

		private void ShowGoals()
		{
			SimpleResourceGoal[] goals = gameStateRef.Value.ResourseGoals;
			int goalCount = goals.Length;

			if (activeIndicators == null)
			{
				// All three indicators are switched off first; SetGoal below switches on only the
				// ones GetIndicators picked.
				HideIndicators();
				activeIndicators = GetIndicators(goals);
				// goalIndex walks the goals separately from i and skips any goal with Resource
				// Nothing or TotalCount of 0 or less. Example: for goals [None, A×5, B×3], two
				// indicators are used; i=0 skips index 0 and binds A, then i=1 binds B.
				int goalIndex = 0;
				for (int i = 0; i < activeIndicators.Length; i++)
				{
					//skip invalid goals
					while (goalIndex < goalCount && (goals[goalIndex].Resource == Wishes.Resource.Nothing || goals[goalIndex].TotalCount <= 0))
					{
						goalIndex++;
					}
					if (goalIndex == goalCount)
						break;
					SimpleResourceGoal goal = goals[goalIndex];
					goalIndex++;
					var indicator = activeIndicators[i];
					indicator.SetGoal(goal);
					indicator.SetupImages(resourceIcons.GetItem(goal.Resource));
				}
			}
			else
			{
				for (int i = 0; i < activeIndicators.Length; i++)
				{
					activeIndicators[i].UpdateIndicator();
				}
			}
		}

		private void HideIndicators()
		{
			SetIndicatorsEnabled(false, singleGoalIndicator, firstGoalIndicator, secondGoalIndicator);
		}

		private void SetIndicatorsEnabled(bool newEnabled, params PlayOnGoalIndicator[] indicator)
		{
			for (int i = 0; i < indicator.Length; i++)
			{
				indicator[i].SetEnabled(newEnabled);
			}
		}

		/// <summary>
		/// Uses the same validity rule as ShowGoals. More than one valid goal gives the two-slot
		/// pair, otherwise the single slot. Example: three valid goals still give two indicators,
		/// which show the first two valid goals.
		/// </summary>
		private PlayOnGoalIndicator[] GetIndicators(ResourceGoal[] goals)
		{
			int goalCount = 0;
			for (int i = 0; i < goals.Length; i++)
			{
				ResourceGoal goal = goals[i];
				if (goal.Resource != Wishes.Resource.Nothing && goal.TotalCount > 0)
				{
					goalCount++;
				}
			}

			if (goalCount > 1)
			{
				return new[] { firstGoalIndicator, secondGoalIndicator };
			}
			return new[] { singleGoalIndicator };
		}
	}
}
