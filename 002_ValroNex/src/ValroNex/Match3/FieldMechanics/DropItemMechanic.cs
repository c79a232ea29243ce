using System.Collections.Generic;

namespace ValroNex.Match3.FieldMechanics
{
	// Drop items and special chips of the level come out of the spawners once their move number
	// is reached (counted in moves used), from any spawner or from the ones they name.
	public class DropItemMechanic
	{
		private readonly GameState gameState;
		private readonly HashSet<DropItem> dropped = new HashSet<DropItem>();

		public DropItemMechanic(GameState gameState)
		{
			this.gameState = gameState;
		}

		public BaseChip Next(Field field, Point spawner)
		{
			foreach (var item in field.DropItems)
				if (IsDue(item, spawner))
					return Drop(item, new BaseChip(item.Type));
			foreach (var item in field.SpecialChips)
				if (IsDue(item, spawner))
					return Drop(item, item.BaseChip);
			return null;
		}

		private bool IsDue(DropItem item, Point spawner)
		{
			return !dropped.Contains(item) && item.MoveNumber <= gameState.UsedMoves
				&& (item.Spawns == null || item.Spawns.Length == 0 || System.Array.IndexOf(item.Spawns, spawner) >= 0);
		}

		private BaseChip Drop(DropItem item, BaseChip chip)
		{
			dropped.Add(item);
			return chip;
		}
	}
}
