/*
 * Sends each given position to the position mechanics in array order, with empty process info and
 * this modification as the delay source. The single-point constructor wraps the point in a
 * one-element array.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications {

    public class ProcessPositions : FieldModification
    {
        protected Point[] positions;

        public ProcessPositions(Point[] positions)
        {
            this.positions = positions;
        }

        public ProcessPositions(Point position)
        {
            this.positions = new Point[1] { position };
        }

        public override void UpdateField(PositionMechanicsBox mechanics, Field field)
        {
            foreach (var position in positions)
            {
                mechanics.ProcessPosition(this, position, field, ProcessInfo.Empty);
            }
        }
    }
}
