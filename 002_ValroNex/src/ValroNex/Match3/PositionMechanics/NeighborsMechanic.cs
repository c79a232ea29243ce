/*
 * Base for mechanics that always act on the hit cell and then unconditionally on its four
 * orthogonal neighbours.
 */
namespace ValroNex.Match3.PositionMechanics
{
    public abstract class NeighborsMechanic : AbstractPositionMechanic
    {
        protected readonly Point[] offsets;

        public NeighborsMechanic(AddModification addModification) : base(addModification)
        {
            offsets = new Point[]
            {
                Point.Up,
                Point.Right,
                Point.Left,
                Point.Down
            };
        }

        public override void ProcessPosition(FieldModifications.ModificationParent parent, Point position, Field field, ProcessInfo info, int? chipsRemoved = null)
        {
            // The centre uses the caller's info. Each neighbour gets info.Clone instead, and the
            // base calls leave chipsRemoved at its null default.
            base.ProcessPosition(parent, position, field, info);

            for (int i = 0; i < offsets.Length; i++)
            {
                Point offset = offsets[i];
                base.ProcessPosition(parent, position + offset, field, info.Clone);
            }
        }
    }
}
