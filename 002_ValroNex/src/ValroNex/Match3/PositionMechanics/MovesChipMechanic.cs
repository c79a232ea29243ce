/*
 * Collects an extra-moves chip when its cell or one of the four neighbouring cells is hit, by
 * queuing CollectMoves for each position that qualifies.
 */
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.PositionMechanics
{
    public class MovesChipMechanic : NeighborsMechanic
    {
        public MovesChipMechanic(AddModification addModification) : base(addModification)
        {
        }

        protected override bool NeedProcess(Field field, Point position, ProcessInfo info)
        {
            if (!ShouldProcess(field, position, info))
                return false;

            Chip chip = field.Chips[position];
            // The chip must be an extra-moves chip. It must also have no blocker on its cell, no
            // barrier, an allowed state, and be removable by explosion.
            return !field.Cells[position].HasBlocker && chip.IsMovesChip && !chip.HasBarrier && chip.IsAllowState && chip.IsRemovableByExplosion;
        }

        protected override void Process(Field field, Point position, ProcessInfo info, int? chipsRemoved = null)
        {
            info.CommitProcess(TypeToProcess);
            FieldModification module = new CollectMoves(position);
            AddModification(module, field);
        }
    }
}
