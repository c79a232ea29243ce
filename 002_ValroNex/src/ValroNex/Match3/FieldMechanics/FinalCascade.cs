using System.Collections.Generic;
using Discord;
using UnityDI;
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.FieldMechanics
{
	// The end of a won level: each move left flies as a coin onto a plain chip and makes it a line
	// bonus; then the bonuses left on the board go off; at last the dog drops off and the chips
	// jump out of the board.
	public class FinalCascade : FieldMechanic
	{
		[Dependency]
		private Reference<GameState> gameState;

		private int chipsToCreate = -1;
		private bool postFinishDone;

		public bool HasChipsToCreate
		{
			get { return chipsToCreate != 0; }
		}

		public bool HasPostFinishAction
		{
			get { return !postFinishDone; }
		}

		public void SpawnFinalCascadeChips(Field field)
		{
			if (chipsToCreate < 0)
				chipsToCreate = gameState.Value.Moves;
			if (chipsToCreate == 0)
				return;
			var candidates = new List<Point>();
			field.ForEach((point, chip, cell) =>
			{
				if (chip.Type.IsSimpleChip() && !chip.IsBonus && !chip.HasBarrier && chip.IsStop
					&& chip.BonusState == ChipBonusState.Inactive && !cell.HasBlocker)
					candidates.Add(point);
			});
			if (candidates.Count == 0)
			{
				chipsToCreate = 0;
				return;
			}
			var position = candidates[UnityEngine.Random.Range(0, candidates.Count)];
			var bonus = UnityEngine.Random.Range(0, 2) == 0 ? ChipBonusType.Horizontal : ChipBonusType.Vertical;
			Modify(new CoinTrail(position), field);
			Modify(new GiveBirthToChip(position, new BaseChip(field.Chips[position].Type, bonus)), field);
			chipsToCreate--;
		}

		public bool IsFinished(Field field)
		{
			return Bonuses(field).Count == 0;
		}

		public void Activate(Field field)
		{
			var bonuses = Bonuses(field);
			foreach (var point in bonuses)
				field.Chips[point].AllowRemoveByExplosion();
			Modify(new ProcessPositions(bonuses.ToArray()), field);
		}

		public void PostFinish(Field field)
		{
			postFinishDone = true;
			Modify(new FinalCascadeDropOff(), field);
			Modify(new FinalCascadeChipCarpet(), field);
		}

		private static List<Point> Bonuses(Field field)
		{
			return field.InactiveBonuses.FindAll(p => field.Chips[p].IsAllowState && !field.Chips[p].HasBarrier
				&& !field.Cells[p].HasBlocker && field.Cells[p].IsStopped);
		}
	}
}
