/*
 * Supplies the settings of the ThreeLines passive booster: a count of three and a bonus kind
 * picked at random on each read.
 */
using System;
using UnityEngine;

using ValroNex.Match3.Boosters.Info;

namespace ValroNex.Match3.Boosters
{
    public class ThreeLinesPassiveBooster : PassiveBooster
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
                // The integer overload of Random.Range excludes its upper bound, so only values 1
                // and 2 are cast to ChipBonusType, and two reads may differ.
                return (ChipBonusType) UnityEngine.Random.Range(1, 3);
            }
        }

        protected override BoosterType BoosterType
        {
            get
            {
                return BoosterType.ThreeLines;
            }
        }
    }
}
