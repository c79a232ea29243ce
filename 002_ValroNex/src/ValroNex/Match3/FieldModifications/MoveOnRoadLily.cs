/*
 * Moves a road cell and its chip from one position to another. With fullMod set, UpdateField swaps
 * both cells and chips, marks the two chips MoveOnRoad and appends a callback that sets
 * MoveInRoadEnd. Animate then picks a straight move for neighbouring positions or a torn-edge move
 * otherwise. The lily is animated only when the target cell is fieldish, and the chip only when
 * the target holds a chip.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;
using System;

namespace ValroNex.Match3.FieldModifications
{
    /// <summary>
    /// Перемещение фишек на Road
    /// </summary>
    public class MoveOnRoadLily : FieldModification
    {
        // От какой позиции перемещаться
        protected Point from;
        // В какую позицию перемещаться
        protected Point to;
        // True если дорожка перемещается
        protected bool hasLily;
        // True если фишка перемещается
        protected bool hasChip;

        protected bool fullMod;

        /// <summary>
        /// Starts as a no-op so that OnFinish always gets a delegate; each fullMod update appends
        /// its state reset to it.
        /// </summary>
        protected Action onFinishCallback =
            () => { };

        public MoveOnRoadLily(Point from, Point to, bool fullMod = true)
        {
            this.from = from;
            this.to = to;
			this.fullMod = fullMod;
        }

        // Обновляем чипы
        public override void UpdateField(PositionMechanicsBox mechanics, Field field)
        {
			if (fullMod)
			{
				var chips = field.Chips;
				field.Cells.Swap(from, to);
				chips.Swap(from, to);

				var fromChip = chips[from];
				var toChip = chips[to];

				fromChip.State = ChipState.MoveOnRoad;
				toChip.State = ChipState.MoveOnRoad;

				onFinishCallback += () =>
				{
					fromChip.State = ChipState.MoveInRoadEnd;
					toChip.State = ChipState.MoveInRoadEnd;
				};
			}
        }

        // Анимация на View
        public override void Animate(ViewController view)
        {
            if (IsStraightMove)
            {
                StraightMove(view);
            }
            else
            {
                TornMove(view);
            }
        }

        private bool IsStraightMove
        {
            get
            {
                // A move is straight when both coordinates differ by at most one, diagonals
                // included. For example, (2,3) to (3,4) gives (1,1) and is straight, while (0,0)
                // to (0,2) is torn.
                var r = to - from;
                r.x = Math.Abs(r.x);
                r.y = Math.Abs(r.y);
                return r.x <= 1 && r.y <= 1;
            }
        }

        private void StraightMove(ViewController view)
        {
            if (Field.Cells[to].IsFieldish)
            {
                view.MoveLilyOnRoad(from, to).OnFinish(onFinishCallback);
            }

            // With fullMod the swap has already happened, so the chip now at to is the one that
            // moved.
            if (Field.Chips[to].Type != ChipType.None)
            {
                view.MoveChipOnRoad(from, to);
            }
        }

        private void TornMove(ViewController view)
        {
            if (Field.Cells[to].IsFieldish)
            {
                view.MoveLilyTornEdge(from, to).OnFinish(onFinishCallback);
            }

            if (Field.Chips[to].Type != ChipType.None)
            {
                view.MoveChipTornEdge(from, to);
            }
        }
    }
}
