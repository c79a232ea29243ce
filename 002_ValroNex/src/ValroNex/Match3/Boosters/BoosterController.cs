/*
 * Created per field controller, not injected, and fills its own dependencies in the constructor.
 * Active boosters pass the currently active field to their booster objects. Every booster use goes
 * through UseBooster, which takes one from the inventory and counts it by the type's name for
 * GetUsedBoostersData. Passive boosters are taken from stock at the start and spread over random
 * distinct plain chips.
 */
using System;
using System.Collections.Generic;
using Discord;
using UnityDI;
using ValroNex.Match3.Boosters.BoostersPack;
using ValroNex.Match3.Boosters.Info;
using ValroNex.User;

namespace ValroNex.Match3.Boosters
{
	// The boosters of a level: the active ones applied on the board, the passive ones chosen
	// before the level and placed at its start, and extra moves; each use is taken from the
	// inventory and counted for the level report.
	public class BoosterController
	{
		[Dependency]
		private BoosterInventary inventary;
		[Dependency]
		private Reference<BoosterShop> boosterShop;
		[Dependency]
		private UserController user;
		[Dependency]
		private IMatch3Controller match3Controller;

		private readonly FieldController fieldController;
		private readonly ColorBombActiveBooster colorBomb;
		private readonly DeleteChipActiveBooster deleteChip;
		private readonly SwitchChipsActiveBooster switchChips;
		private readonly MovesBooster moves = new MovesBooster();
		private readonly Dictionary<string, int> used = new Dictionary<string, int>();

		public BoosterController(FieldController fieldController)
		{
			// Fills the [Dependency] fields; inventary, user and the other services are unset
			// until this runs.
			Core.BuildUp(this);
			this.fieldController = fieldController;
			colorBomb = new ColorBombActiveBooster(this);
			deleteChip = new DeleteChipActiveBooster(this);
			switchChips = new SwitchChipsActiveBooster(this);
		}

		/// <summary>
		/// Read on every use, so boosters act on whichever field is active at that moment.
		/// </summary>
		private Field Field
		{
			get { return fieldController.ActiveField; }
		}

		public void Add(BoosterType type, int count)
		{
			inventary.AddBooster(type, count, "match3");
		}

		public void UseBooster(BoosterType type)
		{
			// The inventory clamps at zero, so a use with an empty stock leaves 0 but is still
			// counted as used.
			inventary.AddBooster(type, -1, "match3");
			int count;
			// TryGetValue leaves count at 0 for a type not yet used, so the first use stores 1.
			used.TryGetValue(type.ToString(), out count);
			used[type.ToString()] = count + 1;
		}

		public Dictionary<string, int> GetUsedBoostersData()
		{
			// Returns a copy, so callers cannot change the counts kept here.
			return new Dictionary<string, int>(used);
		}

		public bool ApplyColorBombBooster(Point point)
		{
			return colorBomb.Process(point, Field);
		}

		public bool ApplyDeleteChipBooster(Point point)
		{
			return deleteChip.Process(point, Field);
		}

		public bool ApplySwapChipsBooster(Point from, Point to)
		{
			return switchChips.Process(Field, from, to);
		}

		public void ApplyMovesBooster()
		{
			UseBooster(BoosterType.Moves);
			// No stock check here; UseMovesBooster checks first, while the buy path adds one just
			// before.
			moves.Process(fieldController.GameState);
		}

		// Extra moves from the inventory, when there are any.
		public void UseMovesBooster()
		{
			if (inventary.GetBoosterCount(BoosterType.Moves) > 0)
				ApplyMovesBooster();
		}

		// Extra moves bought for diamonds.
		public void BuyMovesBooster(Action<bool> onBuy)
		{
			user.SpendDiamonds(boosterShop.Value.GetPrice(BoosterPackType.Moves), "match3_moves", success =>
			{
				if (success)
				{
					// Adding one and then using one leaves the stock as it was, while the use is
					// still counted.
					Add(BoosterType.Moves, 1);
					ApplyMovesBooster();
				}
				// onBuy always runs, with false when the diamonds could not be spent.
				onBuy(success);
			});
		}

		// Places the passive boosters chosen for the level on random plain chips.
		public void ApplyPassiveBoosters()
		{
			var selected = match3Controller.StartedLevel.SelectedBoosters;
			var boosters = new List<PassiveBooster>();
			int total = 0;
			foreach (var type in selected)
			{
				var booster = Create(type);
				// Types with no passive booster are skipped and not taken from the stock.
				if (booster == null)
					continue;
				boosters.Add(booster);
				total += booster.GetBoosterCount();
				// One unit of stock per selected type, however many chips the booster places.
				UseBooster(type);
			}

			var candidates = new List<Point>();
			Field.ForEach((point, chip, cell) =>
			{
				if (chip.Type.IsSimpleChip() && !chip.IsBonus && !chip.HasBarrier && chip.IsAllowState
					&& chip.BonusState == ChipBonusState.Inactive && !cell.HasBlocker)
					candidates.Add(point);
			});

			int launched = 0;
			foreach (var booster in boosters)
			{
				var points = new List<Point>();
				// Picked chips leave the candidate list, so no chip gets two boosters. Example:
				// two boosters wanting 3 each with 4 candidates get 3 and 1 points.
				for (int i = 0; i < booster.GetBoosterCount() && candidates.Count > 0; i++)
				{
					int index = UnityEngine.Random.Range(0, candidates.Count);
					points.Add(candidates[index]);
					candidates.RemoveAt(index);
				}
				// launched counts the points given to earlier boosters and total the sum they
				// wanted; in the example above the second booster gets launched 3 and total 6.
				booster.Process(Field, points, points.Count, launched, total);
				launched += points.Count;
			}
		}

		private static PassiveBooster Create(BoosterType type)
		{
			switch (type)
			{
				case BoosterType.PassiveLineBombs:
					return new LineBombsPassiveBooster();
				case BoosterType.PassiveAOEBombs:
					return new AOEBombsPassiveBooster();
				case BoosterType.PassiveColorBombs:
					return new ColorBombsPassiveBooster();
			}
			return null;
		}
	}
}
