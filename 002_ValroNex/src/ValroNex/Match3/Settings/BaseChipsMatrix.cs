/*
 * Grid of base chips built from BaseChipsLine rows; it can be sized when constructed.
 */
using System;

namespace ValroNex.Match3.Settings {
	[Serializable]
	public class BaseChipsMatrix : FieldRect<BaseChipsLine, BaseChip> {

		public BaseChipsMatrix() : base() {

		}

		public BaseChipsMatrix(Point size) : base(size) {

		}

	}
}
