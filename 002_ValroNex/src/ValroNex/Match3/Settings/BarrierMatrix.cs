/*
 * Grid of barriers built from BarrierLine rows; it can be sized when constructed.
 */
using System;

namespace ValroNex.Match3.Settings {
	[Serializable]
	public class BarrierMatrix : FieldRect<BarrierLine, Barrier> {

		public BarrierMatrix() : base() {

		}

		public BarrierMatrix(Point size) : base(size) {

		}

	}
}
