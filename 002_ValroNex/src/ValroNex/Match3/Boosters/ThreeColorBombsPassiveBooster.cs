/*
 * Supplies the settings of the ThreeColorBombs passive booster: a count of three, the ColorBomb
 * bonus kind, and a chip type that does not depend on the board.
 */
using UnityDI;

using ValroNex.Match3.Boosters.Info;

namespace ValroNex.Match3.Boosters
{
    public class ThreeColorBombsPassiveBooster : PassiveBooster
    {
        [Dependency] protected IMatch3Controller controller;

        protected override int count
        {
            get
            {
                return 3;
            }
        }

        protected override ChipBonusType BonusType
        {
            get
            {
                return ChipBonusType.ColorBomb;
            }
        }

        protected override BoosterType BoosterType
        {
            get
            {
                return BoosterType.ThreeColorBombs;
            }
        }

        /// <summary>
        /// Both arguments are ignored, so every position on any field gets a ColorBomb chip.
        /// </summary>
        protected override ChipType GetChipType(Field field, Point position)
        {
            return ChipType.ColorBomb;
        }
    }
}
