/*
 * Maps board points to move counts, with 1 for any point that has no entry. Add keeps points
 * unique and always stores 1 moves, so other counts come from serialized data or from editing the
 * Entries list directly.
 */
namespace ValroNex.Match3.Settings
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	[Serializable]
	public class TriggerSettings : MoveTimerConfig
	{
		[SerializeField]
		private List<Entry> entries = new List<Entry>();

		/// <summary>
		/// Scans every entry and keeps the last match. For example, with an entry (2, 3) -&gt; 4,
		/// GetMoves(2, 3) gives 4 and GetMoves(0, 0) gives 1.
		/// </summary>
		public int GetMoves(Point point)
		{
			Entry entry = null;
			for (int i = 0; i < this.entries.Count; i++)
			{
				Entry item = this.entries[i];
				if (item.point == point)
				{
					entry = item;
				}
			}

			return entry == null ? 1 : entry.moves;
		}
		
		public int GetMoves(int x, int y)
		{
			return GetMoves(new Point(x, y));
		}

		public bool Add(Point point)
		{
			if (!this.entries.Exists(x => x.point == point))
			{
				this.entries.Add(new Entry {point = point, moves = 1});
				return true;
			}

			return false;
		}

		public void AddMany(params Point[] points)
		{
			for (int i = 0; i < points.Length; i++)
			{
				this.Add(points[i]);
			}
		}

		public void Remove(Point point)
		{
			this.entries.RemoveAll(x => x.point == point);
		}

		public void RemoveMany(params Point[] points)
		{
			this.entries.RemoveAll(entry => Array.Exists(points, point => point == entry.point));
		}

		public void Clear()
		{
			this.entries.Clear();
		}

		public Point[] GetPoints()
		{
			return this.entries.Select(x => x.point).ToArray();
		}

		public List<Entry> Entries
		{
			get { return this.entries; }
		}

		[Serializable]
		public class Entry
		{
			public Point point;
			public int moves;
		}
	}
}
