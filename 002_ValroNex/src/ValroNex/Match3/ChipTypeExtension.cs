/*
 * Extension helpers that sort ChipType values into simple chips, coins, moves chips, moving boxes
 * and tools, and that list which bonus types each chip type may carry. The bonus table is built
 * once in the static constructor and handed out as read-only views. Types missing from the table
 * fall back to a list holding only None.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ValroNex.Match3
{
	public static class ChipTypeExtension
	{
		/// <summary>
		/// Filled only by the static constructor. Dictionary.Add throws on a repeated key, which
		/// would make the whole class fail to initialize.
		/// </summary>
		private static Dictionary<ChipType, ChipBonusType[]> BonusTypesByTypes;

		static ChipTypeExtension()
		{
			BonusTypesByTypes = new Dictionary<ChipType, ChipBonusType[]>();

			BonusTypesByTypes.Add(ChipType.Random, new ChipBonusType[]
			{
				ChipBonusType.None,
			});

			BonusTypesByTypes.Add(ChipType.None, new ChipBonusType[]
			{
				ChipBonusType.None
			});

			BonusTypesByTypes.Add(ChipType.Orange, new ChipBonusType[]
			{
				ChipBonusType.None,
				ChipBonusType.Horizontal,
				ChipBonusType.Vertical,
				ChipBonusType.Seeker,
				ChipBonusType.AOEStage1,
				ChipBonusType.BoxWithSeekers,
			});

			BonusTypesByTypes.Add(ChipType.Pink, new ChipBonusType[]
			{
				ChipBonusType.None,
				ChipBonusType.Horizontal,
				ChipBonusType.Vertical,
				ChipBonusType.Seeker,
				ChipBonusType.AOEStage1,
				ChipBonusType.BoxWithSeekers,
			});

			BonusTypesByTypes.Add(ChipType.Blue, new ChipBonusType[]
			{
				ChipBonusType.None,
				ChipBonusType.Horizontal,
				ChipBonusType.Vertical,
				ChipBonusType.Seeker,
				ChipBonusType.AOEStage1,
				ChipBonusType.BoxWithSeekers,
			});

			BonusTypesByTypes.Add(ChipType.Green, new ChipBonusType[]
			{
				ChipBonusType.None,
				ChipBonusType.Horizontal,
				ChipBonusType.Vertical,
				ChipBonusType.Seeker,
				ChipBonusType.AOEStage1,
				ChipBonusType.BoxWithSeekers,
			});

			BonusTypesByTypes.Add(ChipType.Red, new ChipBonusType[]
			{
				ChipBonusType.None,
				ChipBonusType.Horizontal,
				ChipBonusType.Vertical,
				ChipBonusType.Seeker,
				ChipBonusType.AOEStage1,
				ChipBonusType.BoxWithSeekers,
			});

			BonusTypesByTypes.Add(ChipType.Purple, new ChipBonusType[]
			{
				ChipBonusType.None,
				ChipBonusType.Horizontal,
				ChipBonusType.Vertical,
				ChipBonusType.Seeker,
				ChipBonusType.AOEStage1,
				ChipBonusType.BoxWithSeekers,
			});

			BonusTypesByTypes.Add(ChipType.DropItem, new ChipBonusType[]
			{
				ChipBonusType.None,
			});

			// ColorBomb is the only entry whose list lacks None, so GetBonusTypes offers a colour
			// bomb only the ColorBomb bonus.
			BonusTypesByTypes.Add(ChipType.ColorBomb, new ChipBonusType[]
			{
				ChipBonusType.ColorBomb
			});

			BonusTypesByTypes.Add(ChipType.MovingBox, new ChipBonusType[]
			{
				ChipBonusType.None
			});

			BonusTypesByTypes.Add(ChipType.MovingBox2, new ChipBonusType[]
			{
				ChipBonusType.None
			});

			BonusTypesByTypes.Add(ChipType.SimpleGoal, new ChipBonusType[]
			{
				ChipBonusType.None
			});

			BonusTypesByTypes.Add(ChipType.CheapCoin, new ChipBonusType[]
			{
				ChipBonusType.None
			});

			BonusTypesByTypes.Add(ChipType.ExpensiveCoin, new ChipBonusType[]
			{
				ChipBonusType.None
			});

			BonusTypesByTypes.Add(ChipType.Trigger, new ChipBonusType[]
			{
				ChipBonusType.None,
			});

			// Secateurs and HorseShoe accept the same bonus set as the six simple chip types.
			BonusTypesByTypes.Add(ChipType.Secateurs, new ChipBonusType[]
			{
				ChipBonusType.None,
				ChipBonusType.Horizontal,
				ChipBonusType.Vertical,
				ChipBonusType.Seeker,
				ChipBonusType.AOEStage1,
				ChipBonusType.BoxWithSeekers,
			});

			BonusTypesByTypes.Add(ChipType.HorseShoe, new ChipBonusType[]
			{
				ChipBonusType.None,
				ChipBonusType.Horizontal,
				ChipBonusType.Vertical,
				ChipBonusType.Seeker,
				ChipBonusType.AOEStage1,
				ChipBonusType.BoxWithSeekers,
			});
		}

		/// <summary>
		/// Listed types get a read-only view over the shared table array, so callers cannot alter
		/// it. Any other type, such as Move1, gets a fresh array holding only None.
		/// </summary>
		public static ReadOnlyCollection<ChipBonusType> GetBonusTypes(this ChipType type)
		{
			ChipBonusType[] array;
			if (!BonusTypesByTypes.TryGetValue(type, out array))
				array = new ChipBonusType[] { ChipBonusType.None };

			return System.Array.AsReadOnly<ChipBonusType>(array);
		}

		/// <summary>
		/// Compares the enum's underlying integer with a fixed threshold, so the result depends on
		/// the declaration order of ChipType.
		/// </summary>
		public static bool IsBonusType(this ChipType type)
		{
			return (int)type > 6;
		}

		public static bool IsMovesChip(this ChipType type)
		{
			switch(type)
			{
				case ChipType.Move1:
				case ChipType.Move2:
				case ChipType.Move3:
				case ChipType.Move5:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns a new array on each call, so ChipGenerator may keep and change its copy freely.
		/// It lists the same six types that IsSimpleChip accepts, and the two must be kept in step.
		/// </summary>
		public static ChipType[] GetSimpleTypes()
		{
			return new ChipType[]
			{
				ChipType.Orange,
				ChipType.Pink,
				ChipType.Blue,
				ChipType.Green,
				ChipType.Red,
				ChipType.Purple,
			};
		}

		public static bool IsSimpleChip(this ChipType type)
		{
			switch(type)
			{
				case ChipType.Orange:
				case ChipType.Pink:
				case ChipType.Blue:
				case ChipType.Green:
				case ChipType.Red:
				case ChipType.Purple:
					return true;
			}
			return false;
		}

		public static bool IsCoinChip(this ChipType type)
		{
			return type == ChipType.CheapCoin || type == ChipType.ExpensiveCoin;
		}

		/// <summary>
		/// Only Secateurs counts as a tool; HorseShoe does not.
		/// </summary>
		public static bool IsTool(this ChipType type)
		{
			return type == ChipType.Secateurs;
		}

		public static bool IsMovingBox(this ChipType type)
		{
			switch(type)
			{
				case ChipType.MovingBox:
				case ChipType.MovingBox2:
					return true;
			}
			return false;
		}
	}
}
