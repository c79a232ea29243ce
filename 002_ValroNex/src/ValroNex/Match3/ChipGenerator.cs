/*
 * Produces the next chips to spawn from a list of allowed types and keeps a five-chip look-ahead
 * queue. A type is not drawn a third time in a row while another allowed type exists. The
 * constructor resolves SimpleGoal to the goal type read from the injected GameState and then fills
 * the queue; Next tops the queue up before taking its head.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Discord;
using ValroNex.Extensions;

namespace ValroNex.Match3
{
	public class ChipGenerator : System.ICloneable
	{
		#region Public Properties

		public List<ChipType> allowedChipTypes { get; protected set; }

		private LinkedList<Chip> nextSpawnedChips;
		#endregion

		public ChipGenerator(ChipType[] allowedChipTypes)
		{
			Core.BuildUp(this);
			for (int i = 0; i < allowedChipTypes.Length; i++)
			{
				// Only the first SimpleGoal entry is replaced, and the replacement is written into
				// the caller's array as well.
				if(allowedChipTypes[i] == ChipType.SimpleGoal)
				{
					allowedChipTypes[i] = this.GameState.SimpleGoal.ChipType;
					break;
				}
			}

			this.allowedChipTypes = new List<ChipType>();
			this.allowedChipTypes.AddRange(allowedChipTypes);

			nextSpawnedChips = new LinkedList<Chip>();

			for (int i = nextSpawnedChips.Count; i < 5; i++)
			{
				AddChipToQueue();
			}
		}

		public Chip Next()
		{
			// Adding before removing keeps five chips queued, so the chip returned is the one
			// queued earliest.
			AddChipToQueue();
			Chip chip = nextSpawnedChips.First.Value;
			nextSpawnedChips.RemoveFirst();
			return chip;
		}

		#region Random Chip
		public Chip GetRandomChip()
		{
			var type = GetRandomChipType();
			return new Chip(type);
		}

		public ChipType GetRandomChipType()
		{
			return allowedChipTypes.Random();
		}

		protected Chip GetRandomChip(ChipType except)
		{
			var type = GetRandomChipType(except);
			return new Chip(type);
		}

		public ChipType GetRandomChipType(ChipType except)
		{
			return allowedChipTypes.Where(x => x != except).Random();
		}

		/// <summary>
		/// Enumerable.Except also drops duplicates, so repeated entries in allowedChipTypes lose
		/// their extra weight here.
		/// </summary>
		public ChipType GetRandomChipType_Except(params ChipType[] except)
		{
			return allowedChipTypes.Except(except).Random();
		}
		#endregion

		public bool IsAllowedType(ChipType type)
		{
			return allowedChipTypes.Contains(type);
		}

		#region Private Methods
		private void AddChipToQueue()
		{
			Chip result = GetRandomChip();

			// If the last two queued chips share a type, the new chip is redrawn excluding that
			// type: after Red, Red the next queued chip cannot be Red.
			if(nextSpawnedChips.Count >= 2)
			{
				Chip last = nextSpawnedChips.Last.Value;
				Chip preLast = nextSpawnedChips.Last.Previous.Value;
				if(last.Type == preLast.Type) result = GetRandomChip(last.Type);
			}

			nextSpawnedChips.AddLast(result);
		}
		#endregion

		public object Clone()
		{
			return new ChipGenerator(allowedChipTypes.ToArray());
		}

		/// <summary>
		/// The six simple types apply only to chips queued from now on; the five already queued are
		/// still returned first.
		/// </summary>
		public void OnFinalCascadeLaunched()
		{
			allowedChipTypes.Clear();
			allowedChipTypes.AddRange(ChipTypeExtension.GetSimpleTypes());
		}

		public ChipType[] AllowedChipTypes
		{
			get
			{
				return allowedChipTypes.ToArray();
			}
		}

		#region Legacy
		[UnityDI.Dependency]
		protected Reference<GameState> gameState;
		protected GameState GameState
		{
			get
			{
				return gameState.Value;
			}
		}
		#endregion
	}
}
