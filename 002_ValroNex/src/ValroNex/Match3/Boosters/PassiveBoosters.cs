/*
 * Three passive booster presets that differ only in count, chip type and bonus kind.
 */
namespace ValroNex.Match3.Boosters
{
    public class AOEBombsPassiveBooster : PassiveBooster
    {
        public AOEBombsPassiveBooster()
        {
            // No chipType is set, so spawned bombs take their chip type from the field.
            count = 2;
            bonusType = ChipBonusType.AOEStage1;
            boosterType = Info.BoosterType.PassiveAOEBombs;
        }
    }

    public class ColorBombsPassiveBooster : PassiveBooster
    {
        public ColorBombsPassiveBooster()
        {
            count = 1;
            chipType = ChipType.ColorBomb;
            bonusType = ChipBonusType.ColorBomb;
            boosterType = Info.BoosterType.PassiveColorBombs;
        }
    }

    public class LineBombsPassiveBooster : PassiveBooster
    {
        public LineBombsPassiveBooster()
        {
            count = 3;
            boosterType = Info.BoosterType.PassiveLineBombs;
        }

        protected override ChipBonusType GetBonusType()
        {
            // Random.Range with int arguments excludes the upper bound, so each spawn is
            // horizontal or vertical with even odds.
            bool isHorizontal = UnityEngine.Random.Range(0, 2) == 0;

            return isHorizontal ? ChipBonusType.Horizontal : ChipBonusType.Vertical;
        }

    }
}
