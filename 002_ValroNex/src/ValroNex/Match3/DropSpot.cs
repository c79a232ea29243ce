/*
 * A Portal subtype that can limit which chip types it accepts. CanPut checks a chip's Type against
 * a serialized list, and an empty list means no limit. Clone also copies that list, so a cloned
 * spot's filter can change without affecting the original.
 */
using System.Linq;
using UnityEngine;

namespace ValroNex.Match3
{
    [System.Serializable]
    public class DropSpot : Portal
    {
        [SerializeField]
        private ChipType[] AllowedChips;

        public DropSpot() : base()
        {
            AllowedChips = new ChipType[0];
        }

        public DropSpot(Point position, Direction direction, bool visible) : base(position, direction, visible)
        {
            AllowedChips = new ChipType[0];
        }

        public DropSpot(Point position, Direction direction, ChipType allowedChip, bool visible)
            : this(position, direction, visible)
        {
            AllowedChips = new ChipType[] { allowedChip };
        }

        public override Portal Clone()
        {
            var copy = base.Clone() as DropSpot;
            copy.AllowedChips = AllowedChips.Clone() as ChipType[];
            return copy;
        }

        public override PortalType Type => PortalType.Out;

        /// <summary>
        /// An empty array accepts every chip. After the single-chip constructor, only chips whose
        /// Type equals that allowedChip pass.
        /// </summary>
        public bool CanPut(Chip chip)
        {
            return AllowedChips.Length == 0 || AllowedChips.Contains(chip.Type);
        }
    }
}
