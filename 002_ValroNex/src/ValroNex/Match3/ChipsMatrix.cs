/*
 * Serializable grid of Chip cells that can be built empty, from a size, or by converting every
 * cell of a BaseChipsMatrix of the same size.
 */
using ValroNex.Match3.Settings;
using System;
using UnityEngine.Serialization;

namespace ValroNex.Match3
{
    [Serializable]
    public class ChipsMatrix : FieldRect<ChipsLine, Chip>
    {
        public ChipsMatrix() { }
        public ChipsMatrix(Point size) : base(size) { }
        public ChipsMatrix(BaseChipsMatrix baseChipMatrix) : this(baseChipMatrix.Size)
        {
            // Each new chip keeps only the base chip's type and bonus type. Its state is reset to
            // Stop, its bonus to Inactive, and the three trailing arguments to null.
            baseChipMatrix.ForEach((position, baseChip) =>
            {
                this[position] = new Chip
                (
                    baseChip.Type,
                    baseChip.BonusType,
                    ChipState.Stop,
                    ChipBonusState.Inactive,
                    null,
                    null,
                    null
                );
            });
        }
    }
}
