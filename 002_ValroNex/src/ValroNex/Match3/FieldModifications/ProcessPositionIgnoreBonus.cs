/*
 * Marks every bonus chip among the positions as Activated, then lets the base class process each
 * position. The mechanics therefore see those bonuses already in the Activated state.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{

    public class ProcessPositionIgnoreBonus : ProcessPositions
    {
        public ProcessPositionIgnoreBonus(Point[] positions) : base(positions) { }

        public ProcessPositionIgnoreBonus(Point position) : base(position) { }

        // Обновляем чипы
        public override void UpdateField(PositionMechanicsBox mechanics, Field field)
        {
            foreach (var position in positions)
            {
                var chip = field.Chips[position];
                if (chip.IsBonus)
                {
                    chip.BonusState = ChipBonusState.Activated;
                }
            }

            // The order matters: the states must be set before base processing runs.
            base.UpdateField(mechanics, field);
        }
    }
}
