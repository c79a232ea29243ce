/*
 * Base for mechanics that act on the hit cell and, when ShouldSpread allows it, also on its four
 * orthogonal neighbours, each with a cloned ProcessInfo.
 */
namespace ValroNex.Match3.PositionMechanics
{
    public abstract class SpreadMechanic : AbstractPositionMechanic
    {
        protected readonly Point[] offsets;

        public SpreadMechanic(AddModification addModification) : base(addModification)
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
            // Decided before the centre is processed, so the choice reflects info as it stood
            // before that Process call.
            bool spread = ShouldSpread(field, position, info);

            base.ProcessPosition(parent, position, field, info);

            if (spread)
            {
                for (int i = 0; i < offsets.Length; i++)
                {
                    Point offset = offsets[i];
                    base.ProcessPosition(parent, position + offset, field, info.Clone);
                }
            }
        }

        protected abstract bool ShouldSpread(Field field, Point position, ProcessInfo info);
    }
}
