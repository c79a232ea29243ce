/*
 * Supplies the settings of the ThreeBombs passive booster: a count of three and the AOEStage1
 * bonus kind, which the PassiveBooster base class reads through these overrides.
 */
using ValroNex.Match3.Boosters.Info;

namespace ValroNex.Match3.Boosters
{
    public class ThreeBombsPassiveBooster : PassiveBooster
    {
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
                return ChipBonusType.AOEStage1;
            }
        }

        protected override BoosterType BoosterType
        {
            get
            {
                return BoosterType.ThreeBombs;
            }
        }
    }
}
