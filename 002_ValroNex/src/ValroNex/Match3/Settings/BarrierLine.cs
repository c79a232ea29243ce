/*
 * Row of barriers in a field grid; when the row grows, an empty row or a null last element yields
 * a fresh Barrier.
 */
using System;

namespace ValroNex.Match3.Settings {
	[Serializable]
	public class BarrierLine : FieldLine<Barrier> {

		public BarrierLine() : base() {

		}

		public BarrierLine(Barrier[] bars) : base(bars) {

		}

		protected override Barrier GetLastElement() {
			Barrier barrier = base.GetLastElement();
			if (barrier == null) {
				barrier = new Barrier();
			}
			return barrier;
		}

	}
}
