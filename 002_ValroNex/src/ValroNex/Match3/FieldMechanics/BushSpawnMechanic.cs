/*
 * OnSwap records the bush count and arms the mechanic if there are bushes. The next Process
 * disarms it and grows a bush on a random candidate only if the count did not drop. The growth
 * check therefore runs once per swap, however often Process is called.
 */
using System.Collections.Generic;
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.FieldMechanics
{
	// Bushes grow: after a swap that broke no bush, a new bush grows on a chip next to one.
	public class BushSpawnMechanic : FieldMechanic
	{
		private int bushesAtSwap;
		private bool pending;

		public BushSpawnMechanic(Field field)
		{
			bushesAtSwap = CountBushes(field);
		}

		public void OnSwap(Field field)
		{
			bushesAtSwap = CountBushes(field);
			// With no bushes on the field nothing can grow, so nothing is armed.
			pending = bushesAtSwap > 0;
		}

		public void Process(Field field)
		{
			if (!pending)
				return;
			pending = false;
			// Only a drop skips growth. Example: 4 bushes at the swap and 3 now means no new bush,
			// while 4 and 4 lets one grow.
			if (CountBushes(field) < bushesAtSwap)
				return;
			var candidates = new List<Point>();
			field.Cells.ForEach((point, cell) =>
			{
				if (!cell.IsBushBlocker)
					return;
				foreach (var next in field.GetNeighbors(point))
				{
					var chip = field.Chips[next];
					var nextCell = field.Cells[next];
					// The Contains check keeps a chip that is next to two bushes from being listed
					// twice, which would double its chance.
					if (nextCell.IsFieldish && !nextCell.HasBlocker && !nextCell.HasContainer && chip.Type.IsSimpleChip()
						&& !chip.IsBonus && chip.IsStop && !candidates.Contains(next) && field.NoObstaclesOnWay(point, next))
						candidates.Add(next);
				}
			});
			if (candidates.Count > 0)
				Modify(new BushSpawn(candidates[UnityEngine.Random.Range(0, candidates.Count)]), field);
		}

		private static int CountBushes(Field field)
		{
			int count = 0;
			field.Cells.ForEach((point, cell) => { if (cell.IsBushBlocker) count++; });
			return count;
		}
	}
}
