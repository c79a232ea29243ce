/*
 * Abstract rectangular grid stored as a list of FieldLine rows: x picks the row and y the position
 * within it. Size reads as (Height, Width), with Width taken from the first row. Setting Size adds
 * or removes rows at the end, then sets every row to the new column count. The indexers, Contains,
 * Swap, Any and ForEach all use this convention, and the iterations run row by row. Clone copies
 * each row deeply.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Discord;

namespace ValroNex.Match3.Settings {
	[Serializable]
	public abstract class FieldRect<T, K> : ICloneable where T : FieldLine<K>, new() where K : ICloneable, new() {

		[SerializeField]
		protected List<T> lines = new List<T>();

		public FieldRect() {

		}

		public FieldRect(Point size) : this() {
			this.Size = size;
		}

		public Point Size {
			get {
				return new Point(this.Height, this.Width);
			}
			set {
				// A zero size is only logged here; the resize still runs.
				if (value == Point.Zero) {
					Debug.LogError("Can not set field size to (0, 0)");
				}
				if (value == this.Size) {
					return;
				}
				// Example: resizing a 2x3 grid to (4,5) appends two copies of the last row, then
				// sets each of the four rows' Count to 5.
				int x = value.x;
				if (this.lines.Count > x) {
					int count = this.lines.Count - x;
					this.lines.RemoveRange(x, count);
				} else {
					int missingLines = x - this.lines.Count;
					for (int i = 0; i < missingLines; i++) {
						T item = this.GetLastElement();
						this.lines.Add(item);
					}
				}
				foreach (T line in this.lines) {
					line.Count = value.y;
				}
			}
		}

		private T GetLastElement() {
			T result;
			if (this.lines.Count > 0) {
				T lastLine = this.lines[this.lines.Count - 1];
				if (lastLine != null) {
					result = (T)lastLine.Clone();
				} else {
					result = default(T);
				}
			} else {
				// T is constrained to a FieldLine class, so default(T) is null and an empty grid
				// always starts from a newly created T.
				result = (default(T) == null) ? Activator.CreateInstance<T>() : default(T);
			}
			return result;
		}

		/// <summary>
		/// Only the first row is read, so rows of differing lengths are not detected here.
		/// </summary>
		public int Width {
			get {
				int width;
				if (this.lines.Count > 0) {
					T firstLine = this.lines[0];
					width = firstLine.Count;
				} else {
					width = 0;
				}
				return width;
			}
		}

		public int Height {
			get {
				return this.lines.Count;
			}
		}

		public K this[ValroNex.Match3.Point position] {
			get {
				return this[position.x, position.y];
			}
			set {
				this[position.x, position.y] = value;
			}
		}

		public K this[int x, int y] {
			get {
				T line = this.lines[x];
				return line[y];
			}
			set {
				T line = this.lines[x];
				line[y] = value;
			}
		}

		public virtual bool Contains(ValroNex.Match3.Point position) {
			// Rejects negative positions and any position at or beyond Height rows or Width
			// columns.
			return ((position.x >= 0) && (position.y >= 0)) && ((position.x < this.Height) && (position.y < this.Width));
		}

		public object Clone() {
			List<T> list = new List<T>();
			for (int i = 0; i < this.lines.Count; i++) {
				T line = this.lines[i];
				list.Add((T)line.Clone());
			}
			// MemberwiseClone keeps the fields of the concrete subclass; lines is then replaced so
			// the copy owns its own rows.
			FieldRect<T, K> clone = base.MemberwiseClone() as FieldRect<T, K>;
			clone.lines = list;
			return clone;
		}

		public bool Any(Func<K, bool> func) {
			return this.Any((point, x) => func(x));
		}

		private bool Any(Func<Point, K, bool> func) {
			Point point = new Point(0, 0);
			for (int i = 0; i < this.Height; i++) {
				for (int j = 0; j < this.Width; j++) {
					point.x = i;
					point.y = j;
					if (func(point, this[i, j])) {
						return true;
					}
				}
			}
			return false;
		}

		public void ForEach(Action<K> action) {
			this.ForEach(delegate(Point p, K x) {
				action(x);
			});
		}

		public void ForEach(Action<Point, K> action) {
			Point point = new Point(0, 0);
			for (int i = 0; i < this.Height; i++) {
				for (int j = 0; j < this.Width; j++) {
					point.x = i;
					point.y = j;
					action(point, this[i, j]);
				}
			}
		}

		public void Swap(Point left, Point right) {
			// Both positions are checked with Check.True before any element moves.
			Check.True(Contains(left), "Field Rect doesn't contains position {0}. Size: {1}", left, Size);
			Check.True(Contains(right), "Field Rect doesn't contains position {0}. Size: {1}", right, Size);

			K chip = this[left];
			this[left] = this[right];
			this[right] = chip;
		}

		public override bool Equals(object obj) {
			FieldRect<T, K> fieldRect = obj as FieldRect<T, K>;
			if (fieldRect != null) {
				return this.lines.SequenceEqual(fieldRect.lines);
			}

			return false;
		}

	}
}
