/*
 * Clears the bonus state of the chip at one position and lets explosions remove it again. It then
 * hands that position to the position mechanics with unordered process info that asks only for
 * chip processing.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications {

    public class Activate : FieldModification
    {
        protected Point position;

        public Activate(Point position)
        {
            this.position = position;
        }

        // Обновляем чипы
        public override void UpdateField(PositionMechanicsBox mechanics, Field field)
        {
            field.Chips[position].BonusState = ChipBonusState.Inactive;
            field.Chips[position].AllowRemoveByExplosion();

            mechanics.ProcessPosition(this, position, field, GetProcessInfo());
        }

        private ProcessInfo GetProcessInfo()
        {
            var info = ProcessInfo.NotOrdered;
            info.AddProcess(ProcessType.Chip);
            return info;
        }
    }
}
