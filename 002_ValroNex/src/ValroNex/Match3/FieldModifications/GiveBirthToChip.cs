/*
 * Replaces the chip at one position with a newly created one of the given type and bonus type.
 * UpdateField records whether an existing chip must be dismissed, resets the cell to a default
 * chip and marks it Create. Animate then silently dismisses the old view when needed, creates a
 * ChipType.Random placeholder and morphs it into the child, setting CreateEnd on finish.
 * UpdateField must run before Animate, because needDismiss is set only there.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications {

   

    public class GiveBirthToChip : FieldModification
    {
        protected Point position;
        BaseChip child;
        bool needDismiss;

        public GiveBirthToChip(Point position, BaseChip child)
        {
            this.position = position;
            this.child = child;
        }

        // Обновляем чипы
        public override void UpdateField(PositionMechanicsBox mechanics, Field field)
        {
            var chips = field.Chips;
            // Any type ordered above None counts as an existing chip that needs a dismiss
            // animation.
            needDismiss = chips[position].Type > ChipType.None;

            // Создаем новый чип в этой позиции
            field.SetDefaultChip(position);
            var chip = field.Chips[position];
            chip.State = ChipState.Create;
            chip.Type = child.Type;
            chip.BonusType = child.BonusType;
        }

        // Анимация на View
        public override void Animate(ViewController view)
        {

            if (needDismiss)
            {
                view.DismissChipSilently(position, AddDelays);
            }

            // Стартовая позиция
            view.CreateChip(position, new BaseChip(ChipType.Random, ChipBonusType.None));
            // Переходим в новое состояние
            view.UpdateChip(position, child, AddDelays)
                .OnStart(PlayCreationSound)
                .OnFinish(() => { Field.Chips[position].State = ChipState.CreateEnd; })
                ;

        }

        /// <summary>
        /// Coins play a random coin sound, and line or seeker bonuses play a bonus sound. A coin
        /// carrying such a bonus plays both; other types play nothing.
        /// </summary>
        protected void PlayCreationSound()
        {
            switch (child.Type)
            {
                case ChipType.CheapCoin:
                case ChipType.ExpensiveCoin:
                    audioManager.PlayRandomSound("coin_create");
                    break;
            }

            switch (child.BonusType)
            {
                case ChipBonusType.Horizontal:
                case ChipBonusType.Vertical:
                    audioManager.PlaySound("line_bonus_create");
                    break;
                case ChipBonusType.Seeker:
                    audioManager.PlaySound("butterfly_create");
                    break;
            }
        }
    }
}
