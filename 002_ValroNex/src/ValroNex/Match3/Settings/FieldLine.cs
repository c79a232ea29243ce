/*
 * Generic serializable row of cloneable elements; the FieldRect grids resize and copy these rows.
 * Growing through Count appends copies of the last element, and shrinking trims from the end.
 * Clone copies each element deeply and builds a new instance of the runtime subclass.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

namespace ValroNex.Match3.Settings {
	[Serializable]
	public class FieldLine<T> : ICloneable where T : ICloneable{

		[SerializeField]
		protected List<T> elements;

		public FieldLine() {
			this.elements = new List<T>();
		}

		public FieldLine(T[] cells) : this() {
			this.elements.AddRange(cells);
		}

		public int Count {
			get {
				return this.elements.Count;
			}
			// Example: with 3 elements, setting 5 appends two clones of the current last element,
			// and setting 1 removes indices 1 and 2.
			set {
				if (this.elements.Count > value) {
					int count = this.elements.Count - value;
					this.elements.RemoveRange(value, count);
				} else {
					int missingElements = value - this.elements.Count;
					for (int i = 0; i < missingElements; i++) {
						this.elements.Add(this.GetLastElement());
					}
				}
			}
		}

		/// <summary>
		/// Returns default(T) when the row is empty or ends in null; subclasses override this to
		/// supply a fresh element instead.
		/// </summary>
		protected virtual T GetLastElement() {
			T result = default(T);
			if (this.elements.Count > 0) {
				T element = this.elements[this.elements.Count - 1];
				if (element != null) {
					result = (T)element.Clone();
				}
			}
			return result;
		}

		public object Clone() {
			List<T> list = new List<T>();
			foreach (T element in this.elements) {
				list.Add((T)element.Clone());
			}
			// GetType gives the runtime subclass, so that type needs a public parameterless
			// constructor for Activator to create the copy.
			FieldLine<T> clone = Activator.CreateInstance(base.GetType()) as FieldLine<T>;
			clone.elements = list;

			return clone;
		}

		public T this[int i] {
			get {
				return this.elements[i];
			}
			set {
				this.elements[i] = value;
			}
		}
		public override bool Equals(object obj) {
			FieldLine<T> l = obj as FieldLine<T>;
			if (l != null) {
				return this.elements.SequenceEqual(l.elements);
			}
			return false;
		}
	}
}
