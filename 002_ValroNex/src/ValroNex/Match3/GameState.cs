/*
 * Tracks one level's moves and goals. On injection it reads the move limit from the current stage
 * and builds a simple and an extra resource goal from the reward handler's goals. Win holds when
 * every goal in AllGoals is achieved, and Lose when moves reach zero first. Goal events are
 * relayed to subscribers, and ResourseGoals puts the simple goal at index 0 and the extra goal at
 * 1, matching the indexes used in those events.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityDI;
using Discord;
using ValroNex.Wishes;
using ValroNex.Utils;
using ValroNex.Wishes.Reward;

namespace ValroNex.Match3
{
	[InjectableObject(Scope = InjectableScope.Dialog)]
	public class GameState : IDependent
	{
		[Dependency]
		protected IMatch3Controller controller;
		[Dependency]
		private RewardProvider rewardProvider;

		private int moves;
		private bool forceLose;
		private bool noMoveDone;
		private int initialMoves;
		private int usedMoves;

		private Action<int, int> goalCollected;
		private Action<int, int> goalDestroyed;

		public int Moves
		{
			get{ return moves; }
			// Clears noMoveDone the first time moves drop, clamps to zero, and fires
			// OnLevelStarted while usedMoves is still zero or less, before recomputing it. With 20
			// initial moves, setting 19 fires it and makes usedMoves 1, and setting 18 then does
			// not.
			set
			{
				if (noMoveDone && value < moves)
					noMoveDone = false;
				
				moves = Math.Max( 0, value);

				if (usedMoves <= 0 && controller.OnLevelStarted != null)
					controller.OnLevelStarted();
				
				usedMoves = initialMoves - moves;
			}
		}
		public bool NoMoveDone { get { return noMoveDone; } }

		/// <summary>
		/// All over an empty list is true, so a level whose goals were all left out at start counts
		/// as won.
		/// </summary>
		public bool Win { get { return AllGoals.All(x => x.Achieved); } }
		public bool Lose { get { return Moves == 0 && !Win; } }

		public SimpleResourceGoal SimpleGoal { get; private set; }
		public SimpleResourceGoal ExtraGoal { get; private set; }
		public ReadOnlyArray<Goal> AllGoals { get; private set; }
		public SimpleResourceGoal[] ResourseGoals { get { return new SimpleResourceGoal[] { SimpleGoal, ExtraGoal }; } }

		public bool Finished { get { return Win || Lose; } }

		public bool ForceLose { get { return forceLose; } }

		public int UsedMoves { get { return usedMoves; } }

		public void OnInjected()
		{
			Initialize();
		}

		void Initialize()
		{
			var currentStage = controller.StartedLevel.CurrentStage;
			initialMoves = currentStage.Conditions.MovesCount;
			// Writes the field directly, so the setter's OnLevelStarted and usedMoves steps do not
			// run at start.
			moves = initialMoves;

			noMoveDone = true;

			#region initialize goals

			var rewards = rewardProvider.RewardHandler.GetGoals();
			SimpleGoal = CreateSimpleGoal(rewards);
			ExtraGoal = CreateExtraGoal(rewards);

			List<Goal> goals = new List<Goal>() { SimpleGoal, ExtraGoal };
			goals.RemoveAll(x => x == null);
			// Goals that are already achieved are left out, for example a count of zero, since a
			// DoneCount of 0 already meets a TotalCount of 0.
			goals.RemoveAll(x => x.Achieved);
			AllGoals = ReadOnlyArray<Goal>.Create(goals);

			#endregion
		}
		SimpleResourceGoal CreateSimpleGoal(Wishes.Rewards.Reward rewards)
		{
			var resource = rewards.Keys.Find(Tools.IsSimpleResource);
			if (resource == Resource.Nothing && rewards.Contains(Resource.Horseshoe))
			{
				resource = Resource.Horseshoe;
			}

			var count = controller.StartedLevel.CurrentStage.Conditions.SimpleGoal;
			return new SimpleResourceGoal(new ResourceGoal.Settings(resource, count));
		}
		SimpleResourceGoal CreateExtraGoal(Wishes.Rewards.Reward rewards)
		{
			var resource = rewards.Keys.Find(Tools.IsExtraResource);
			// Horseshoe falls back to the extra goal only when the simple goal did not take it, so
			// SimpleGoal must be built first.
			if (resource == Resource.Nothing && rewards.Contains(Resource.Horseshoe) && SimpleGoal.Resource != Resource.Horseshoe)
			{
				resource = Resource.Horseshoe;
			}

			var count = controller.StartedLevel.CurrentStage.ExtraGoals;
			return new SimpleResourceGoal(new ResourceGoal.Settings(resource, count));
		}

		public void GameLose(bool force = false)
		{
			Moves = 0;
			forceLose = force;
		}
		public void GameWin()
		{
			foreach (var goal in AllGoals)
			{
				var additional = goal.TotalCount - goal.DoneCount;
				goal.IncrementCount(additional);
			}
		}

		public void SubscribeGoalCollect(Action<int, int> callback)
		{
			goalCollected += callback;
		}
		public void UnsubscribeGoalCollect(Action<int, int> callback)
		{
			if (goalCollected != null)
			{
				goalCollected -= callback;
			}
		}
		public void SubscribeGoalDestroy(Action<int, int> callback)
		{
			goalDestroyed += callback;
		}
		public void UnsubscribeGoalDestroy(Action<int, int> callback)
		{
			if (goalDestroyed != null)
			{
				goalDestroyed -= callback;
			}
		}
		/// <summary>
		/// Every collect also raises the destroyed event, so destroy subscribers see collected
		/// goals too.
		/// </summary>
		public void OnGoalCollect(int index, int delta = 1)
		{
			if (goalCollected != null)
			{
				goalCollected(index, delta);
			}
			OnGoalDestroyed(index, delta);
		}
		public void OnGoalDestroyed(int index, int delta = 1)
		{
			if (goalDestroyed != null)
			{
				goalDestroyed(index, delta);
			}
		}
        public void OnExtraGoalCollected(int delta = 1)
        {
            OnGoalCollect(1, delta);
        }
	}
}
