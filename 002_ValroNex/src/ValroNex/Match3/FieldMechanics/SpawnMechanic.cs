using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.FieldMechanics
{
	// Each spawner puts a new chip into its first cell when that cell is empty: the drop item or
	// special chip due now, else the next chip of the spawner's queue.
	public class SpawnMechanic : FieldMechanic
	{
		private readonly DropItemMechanic dropItems;

		public SpawnMechanic(DropItemMechanic dropItems)
		{
			this.dropItems = dropItems;
		}

		public void Process(Field field)
		{
			var spawns = field.SpawnsOut;
			for (int i = 0; i < spawns.Length; i++)
			{
				var spawn = spawns[i];
				var target = spawn.Position.GetNextPointByDirection(spawn.Direction);
				if (!field.CanFallTo(target))
					continue;
				var chip = dropItems.Next(field, spawn.Position) ?? field.GetSpawnChip(i).BaseChip;
				Modify(new FieldModifications.Spawn(spawn.Position, target, chip), field);
			}
		}
	}
}
