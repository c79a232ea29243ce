namespace ValroNex.Match3.FieldMechanics.Teleports
{
	public class Teleport
	{
		public Teleport(TeleportSettings settings)
		{
			Entrance = settings.entrance;
			EntranceDirection = settings.entranceDirection;
			Exit = settings.exit;
			ExitDirection = settings.exitDirection;
		}

		public Point Entrance { get; private set; }
		public Direction EntranceDirection { get; private set; }
		public Point Exit { get; private set; }
		public Direction ExitDirection { get; private set; }

		// The cell a chip lands in: the exit, or the next cell past it when the exit has no cell.
		public Point Target(Field field)
		{
			return field.HasCell(Exit) ? Exit : Exit.GetNextPointByDirection(ExitDirection);
		}
	}
}
