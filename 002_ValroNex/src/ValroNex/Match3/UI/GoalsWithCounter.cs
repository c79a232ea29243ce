/*
 * Fills the goal panel for a stage and forwards progress updates to its indicators. SetGoals hides
 * all three indicators, picks the single one for one goal or the doubled pair for more, and
 * configures each from the goal, the view controller's icons and extraGoalStatus.
 * UpdateActualGoalsText and GetGoalPosition later address those active indicators by UI spot
 * index. BuildFrom does nothing.
 */
using Discord;
using ValroNex.Match3.View;
using ValroNex.UI;
using UnityDI;
using UnityEngine;

namespace ValroNex.Match3.UI
{
	public class GoalsWithCounter : BaseMonoBehaviour, OrientationChangedListener
	{
		[SerializeField]
		private GoalIndicator singleIndicator;
		[SerializeField]
		private GoalIndicator firstDoubledIndicator;
		[SerializeField]
		private GoalIndicator secondDoubledIndicator;

        [Dependency]
        protected Reference<ViewController> viewControllerRef;
        [Dependency]
        protected Audio.AudioManager audioManager;
        [Dependency]
        protected ResourceIcons resourceIcons;
        [Dependency]
        protected Saga.SagaInfo sagaController;

		/// <summary>
		/// Indicators chosen by the last SetGoals call, indexed by UI spot. The field is null
		/// before the first call.
		/// </summary>
		private GoalIndicator[] activeIndicators;

		protected void Awake()
		{
            BuildUp();
		}

		public void SetGoals(Utils.ReadOnlyArray<Goal> goals, int extraGoalStatus)
		{             
		    HideAllIndicators();

            // Saga level 1 is handled apart from the rest. It gets no fill mode, shows the
            // additional images and hides the box. Every other level gets fill mode plus box and
            // fill sprites from resourceIcons.
            var isNotFirstSagaLevel = sagaController.ProceedLevel != 1;
			var goalCount = goals.Length;
			activeIndicators = GetIndicators(goalCount);
			var appearanceController = viewControllerRef.Value;
			for (var i = 0; i < goalCount; i++)
            {
                // Each goal is cast to ResourceGoal so its Resource can be read.
                var goal = goals[i] as ResourceGoal;
				var goalResource = goal.Resource;

				var indicator = activeIndicators[i];
				indicator.gameObject.SetActive(true);
				indicator.InitCounter(goal, isNotFirstSagaLevel);				

				// Highlighting needs extraGoalStatus of at least 2, plus either an extra resource
				// or a Horseshoe in a non-first slot. For example, a Horseshoe at i = 1 with
				// status 2 is highlighted, but at i = 0 it is highlighted only if IsExtraResource
				// accepts it.
				bool shouldHighlight = ((Tools.IsExtraResource(goalResource) || (i > 0 && goalResource == Wishes.Resource.Horseshoe)) && extraGoalStatus >= 2);
				indicator.SetGoalIcon(appearanceController.GetGoalIcon(goal, extraGoalStatus, i > 0));
				indicator.SetBackSprite(appearanceController.GetGoalBack(shouldHighlight));
				indicator.SetGoalSize(shouldHighlight);
				indicator.SetFillImageEnabled(false);
				indicator.SetDoneIndicator(false);
                indicator.SetAdditionalImagesEnabled(!isNotFirstSagaLevel);
				if (isNotFirstSagaLevel)
				{                    
                    var resourceItem = resourceIcons.GetItem(goal.Resource);
                    indicator.SetupIndicator(resourceItem); 
                }
                else
                {
                    indicator.SetBoxIconEnabled(false);
                }
            }
        }

	    private void HideAllIndicators()
	    {
			SetGameObjectsEnabled(false, singleIndicator.gameObject, firstDoubledIndicator.gameObject,
                secondDoubledIndicator.gameObject);
	    }

        private void SetGameObjectsEnabled(bool newEnabled, params GameObject[] objects)
		{
			for (int i = 0; i < objects.Length; i++)
			{
				objects[i].SetActive(newEnabled);
			}
		}

		private GoalIndicator[] GetIndicators(int goalCount)
		{
			if (goalCount > 1)
			{
				return new[] { firstDoubledIndicator, secondDoubledIndicator };
			}
			return new[] { singleIndicator };
		}

		public void UpdateActualGoalsText(int uiSpot, int delta)
		{
			// uiSpot indexes activeIndicators, and the goal sound plays on every update.
			activeIndicators[uiSpot].UpdateCounter(delta);
		    PlayIncreaseGoalSound();
		}

		public Vector3 GetGoalPosition(int index)
		{
			return activeIndicators[index].BoxPosition;
		}

        protected void PlayIncreaseGoalSound()
        {            
            audioManager.PlaySound("goal_increase");
        }

	    public void BuildFrom(GameObject other)
	    {
	    }
	}
}
