/*
 * Serializable line of Chip cells whose fallback for a missing last element is a new chip rather
 * than null.
 */
using ValroNex.Match3.Settings;
using System;
using UnityEngine.Serialization;

namespace ValroNex.Match3
{
    [Serializable]
    public class ChipsLine : FieldLine<Chip>
    {
        public ChipsLine() { }
        public ChipsLine(Chip[] chips) : base(chips) { }

        protected override Chip GetLastElement()
        {
            Chip result = base.GetLastElement();

            // A null from the base class is replaced by a Random-type, stopped chip with no bonus.
            if (result == null)
            {
                result = new Chip(ChipType.Random, ChipBonusType.None, ChipState.Stop, ChipBonusState.Inactive, null, null, null);
            }

            return result;
        }
    }
}
