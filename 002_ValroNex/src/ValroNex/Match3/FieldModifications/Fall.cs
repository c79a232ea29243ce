using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{
    /// <summary>
    /// Перемещение чипа из одной позиции, в другую
    /// </summary>
    public class Fall : FieldModification
    {
        // От какой позиции перемещаться
        private Point from;
        // В какую позицию перемещаться
        private Point to;
        
        public Fall(Point start, Point end)
        {
            from = start;
            to = end;
        }

        // Обновляем чипы
        public override void UpdateField(PositionMechanicsBox mechanics, Field field)
        {
            field.Chips[to] = field.Chips[from];
            field.Chips[to].State = ChipState.Fall;
            field.SetDefaultChip(from);
        }
        
        // Анимация на View
        public override void Animate(ViewController view)
        {
            view.Fall(from, to)
                .OnFinish(() => { Field.Chips[to].State = ChipState.FallEnd; })
                ;
        }
    }
}
