/*
 * Swaps the chips at two positions, marks both Shuffle, and sets them to ShuffleEnd when the
 * shuffle animation finishes. When both positions are the same, the one-point animation is used
 * instead.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{

    public class Shuffle : FieldModification
    {
        private Point from;
        private Point to;

        public Shuffle(Point start, Point end)
        {
            from = start;
            to = end;
        }

        public override void Modify(Field field, PositionMechanicsBox mechanics)
        {
            field.SwapChips(from, to);
            
			field.Chips[from].State = ChipState.Shuffle;
            field.Chips[to].State = ChipState.Shuffle;

			// With equal positions, both state lines above have already written the same chip, so
			// only one ShuffleEnd is needed.
			if (to != from)
			{
				viewController.Shuffle(from, to).OnFinish(() =>
				{
					Field.Chips[from].State = ChipState.ShuffleEnd;
					Field.Chips[to].State = ChipState.ShuffleEnd;
				});
			}
			else
			{
				viewController.Shuffle(from).OnFinish(() => { Field.Chips[from].State = ChipState.ShuffleEnd; });
			}
        }
    }
}
