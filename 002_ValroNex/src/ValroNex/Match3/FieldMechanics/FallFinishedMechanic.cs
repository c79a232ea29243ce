/*
 * Marks a chip in FallEnd as landed only when no straight fall, diagonal slide or teleport at its
 * cell can move it further. All three checks ask the other mechanics, so a chip lands only after
 * they have no move left for it.
 */
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.FieldMechanics
{
	// A falling chip that has nowhere more to go lands.
	public class FallFinishedMechanic : FieldMechanic
	{
		private readonly FallMechanic fall;
		private readonly FallDiagonalMechanic fallDiagonal;

		public FallFinishedMechanic(FallMechanic fall, FallDiagonalMechanic fallDiagonal)
		{
			this.fall = fall;
			this.fallDiagonal = fallDiagonal;
		}

		public void Process(Field field)
		{
			field.ForEach((point, chip, cell) =>
			{
				if (chip.State == ChipState.FallEnd && !fall.CanMove(field, point) && !fallDiagonal.CanMove(field, point)
					&& !(field.HasTeleport(point) && field.CanFallTo(TeleportTarget(field, point))))
				{
					Modify(new FallFinished(point), field);
				}
			});
		}

		private static Point TeleportTarget(Field field, Point entrance)
		{
			foreach (var teleport in field.Teleports)
				if (teleport.Entrance == entrance)
					return teleport.Target(field);
			// When no teleport has this entrance, the entrance itself is returned.
			return entrance;
		}
	}
}
