using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{
    /// <summary>
    /// Перемещение фишек на Road для случая перемещения с последней клетки (к обелиску)
    /// </summary>
    public class MoveOnRoadEnds : MoveOnRoadLily
    {
		public MoveOnRoadEnds(Point from, Point to)
			: base(from, to, fullMod: true) { }

        // Обновляем чипы
        public override void UpdateField(PositionMechanicsBox mechanics, Field field) { }
    }
}
