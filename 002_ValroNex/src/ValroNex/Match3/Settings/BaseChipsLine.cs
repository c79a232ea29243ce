/*
 * Row of base chips; new trailing slots copy the last chip, or become a random chip with no bonus
 * when there is nothing to copy.
 */
using System;

namespace ValroNex.Match3.Settings {
	[Serializable]
	public class BaseChipsLine : FieldLine<BaseChip> {

		public BaseChipsLine() : base() {

		}

		public BaseChipsLine(BaseChip[] chips) : base(chips) {

		}

		protected override BaseChip GetLastElement() {
			BaseChip c = base.GetLastElement();
			if (c == null) {
				c = new BaseChip(ChipType.Random, ChipBonusType.None);
			}
			return c;
		}

	}
}
