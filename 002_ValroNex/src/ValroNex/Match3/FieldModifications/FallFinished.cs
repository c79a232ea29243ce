/*
 * Plays the landing animation for a chip that has finished falling, keeping it in FallFinishing
 * until the animation ends. A lily landing effect is added when any road on the field contains the
 * position.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.Settings;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;
using System.Linq;

namespace ValroNex.Match3.FieldModifications {

    public class FallFinished : FieldModification
    {
        private Point position;

        public FallFinished(Point position)
        {
            this.position = position;
        }

        public override void Modify(Field field, PositionMechanicsBox mechanics)
        {
            field.Chips[position].State = ChipState.FallFinishing;
            viewController.FallFinished(position)
                .OnFinish(() => { field.Chips[position].State = ChipState.FallFinishingEnd; });

            if (field.Roads.Any(x => x.ContainsPoint(position)))
            {
                viewController.FallChipOnLily(position);
            }
        }
    }
}
