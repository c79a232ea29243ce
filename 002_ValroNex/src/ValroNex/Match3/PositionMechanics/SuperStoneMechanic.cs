/*
 * Damages super stone blockers. Only a super stone whose value is exactly 2 passes NeedProcess;
 * Process commits the Blocker type and adds a BreakBlocker using the info's blocker damage.
 */
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.PositionMechanics
{
    public class SuperStoneMechanic : AbstractPositionMechanic
    {
        public SuperStoneMechanic(AddModification addModification) : base(addModification)
        {

        }

        protected override bool NeedProcess(Field field, Point position, ProcessInfo info)
        {
            return ShouldProcess(field, position, info) && CheckFullSuperStone(field, position);
        }

        protected override ProcessType TypeToProcess
        {
            get
            {
                return ProcessType.Blocker;
            }
        }

        protected virtual bool CheckFullSuperStone(Field field, Point position)
        {
            var blocker = field.Cells[position].Blocker;
            // A super stone at value 1 is not processed here.
            return blocker.Type == BlockerType.SuperStone && blocker.Value == 2;
        }

        protected override void Process(Field field, Point position, ProcessInfo info, int? chipsRemoved = null)
        {
            info.CommitProcess(ProcessType.Blocker);

            // The damage comes from the info, which starts at 1 unless a caller changes it.
            var modification = new BreakBlocker(position, info.BlockerDamage);
            AddModification(modification, field);
        }
    }
}
