/*
 * Turns collected chips and extra resources into goal progress and the data the UI needs to
 * animate it. goalCountThisTick numbers the goals hit within one game tick, resets on each onTick,
 * and becomes the Index of each GoalViewData. Spots come from each goal's position in AllGoals.
 */
using System;
using UnityEngine;
using UnityDI;
using Discord;
using ValroNex.Wishes;
using ValroNex.Utils;
using ValroNex.Saga;
using ValroNex.Match3.Settings;
using ValroNex.Match3.View;
using ValroNex.Match3.View.UI;
using ValroNex.Match3.Animal;

namespace ValroNex.Match3
{
	[InjectableObject(Scope = InjectableScope.Dialog)]
	public class GoalController : IDependent 
	{
		[Dependency]
		protected Reference<Match3GameController> gameController;
		[Dependency]
		protected Reference<GameState> goals;
		[Dependency]
		protected Reference<Match3AnimalBehaviour> matchAnimalRef;
		[Dependency]
		protected Reference<Match3UIController> uiController;
		[Dependency]
		protected SagaInfo sagaController;

		int goalCountThisTick;

		public Match3Animal MatchAnimal { get { return matchAnimalRef.Value; } }

		private GameState Goals { get { return goals.Value; } }

		public void OnInjected()
		{
			gameController.Value.onTick += () => goalCountThisTick = 0;
		}

		public GoalViewData CheckChipGoal(BaseChip chip)
		{
			var data = GoalViewData.Default;
			SimpleResourceGoal[] resouceGoals = Goals.ResourseGoals;
			for (int index = 0; index < resouceGoals.Length; index++)
			{
				var goal = resouceGoals[index];

				if (goal.ChipType != chip.Type)
					continue;
				
				// Only the first unachieved matching goal advances before the loop breaks, while
				// matching goals already achieved only raise the destroyed event. The collect
				// event fires before the increment, so subscribers still see the old DoneCount.
				if (!goal.Achieved)
				{
					Goals.OnGoalCollect(index);

					goal.IncrementCount(1);

					Action callback = null;
					Vector3 location = Vector3.zero;
					// On saga level 1 while the animal is not free, collecting tries to free it
					// and anchors the view at the animal. Otherwise the animal reacts only when
					// this goal completes without winning the level.
					if (sagaController.ProceedLevel == 1 && !MatchAnimal.IsFree)
					{
						callback = MatchAnimal.TryToSetFree();
						location = MatchAnimal.WorldPosition();
					}
					else if (goal.Achieved && !Goals.Win)
					{
						callback = MatchAnimal.OnCollectGoal;
					}

					data = new GoalViewData(FindGoalSpot(goal), goalCountThisTick, spot => uiController.Value.UpdateTargets(spot, 1), callback, location);
					goalCountThisTick++;
					break;
				}
				else
				{
					Goals.OnGoalDestroyed(index);
				}
			}
			return data;
		}

		public GoalViewData CheckExtraGoal()
		{
			var data = GoalViewData.Default;

			var extraResource = Goals.ExtraGoal;
			if (!extraResource.Achieved)
			{
				Goals.OnExtraGoalCollected();
				extraResource.IncrementCount(1);

				Action callback = null;
				if (extraResource.Achieved && !Goals.Win)
				{
					callback = MatchAnimal.OnCollectGoal;
				}
				data = new GoalViewData(FindGoalSpot(extraResource), goalCountThisTick, spot => uiController.Value.UpdateTargets(spot, 1), callback, Vector3.zero);

				goalCountThisTick++;
			}

			return data;
		}

		int FindGoalSpot(Goal goal)
		{
			// Returns -1 when the goal is not in AllGoals, such as a goal left out at start. The
			// spot can differ from the ResourseGoals index, for example the extra goal sits at
			// spot 0 when the simple goal was dropped.
			var spot = -1;
			bool breaking = false;
			for (int i = 0; i < Goals.AllGoals.Length && !breaking; i++)
			{
				if (goal == Goals.AllGoals[i])
				{
					spot = i;
					breaking = true;
				}
			}

			return spot;
		}

		public bool IsSimpleGoal(ChipType type)
		{
			return Goals.SimpleGoal.ChipType == type;
		}
	}
}
