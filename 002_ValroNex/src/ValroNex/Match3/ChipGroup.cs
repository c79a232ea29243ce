/*
 * Holds an array of board points that forms one chip group. It gives indexed read and write
 * access, a length, and typed enumeration, which wraps the array's non-generic enumerator and
 * casts each item.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace ValroNex.Match3 {
	[Serializable]
	public class ChipGroup : IEnumerable<Point> {

		[SerializeField]
		private ValroNex.Match3.Point[] points;

		/// <summary>
		/// Keeps a reference to the given array rather than a copy, so writes through the indexer
		/// also change the caller's array.
		/// </summary>
		public ChipGroup(ValroNex.Match3.Point[] group) {
			this.points = group;
		}

		public ValroNex.Match3.Point this[int i] {
			get { return points[i]; }
			set { points[i] = value; }
		}

		public int Length {
			get { return points.Length; }
		}

		public IEnumerator<Point> GetEnumerator() {
			return Cast<Point>(points.GetEnumerator());
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return points.GetEnumerator();
		}

		private IEnumerator<T> Cast<T>(IEnumerator enumerator) {
			while (enumerator.MoveNext()) {
				yield return (T)enumerator.Current;
			}
		}
	}
}
