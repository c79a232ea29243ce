/*
 * Snapshot of chip colours, loaded from a field by Load and then changed freely with Set and Swap
 * so callers can test layouts the field does not have. Runs, squares and MatchAt read only this
 * snapshot, never the field. FindLines and FindSquares reload first, which discards earlier edits.
 */
using System.Collections.Generic;

namespace ValroNex.Match3.FieldMechanics.CreateBonus
{
	// Colours of the matchable chips of a field, for finding lines of three and more and 2x2
	// squares, on the field as it is or with two chips swapped.
	public class MatchGrid : Match
	{
		/// <summary>
		/// Indexed [x, y]. None marks empty cells and cells where matching is not allowed, and None
		/// never matches anything, not even another None.
		/// </summary>
		private ChipType[,] types;
		private int sizeX;
		private int sizeY;

		/// <summary>
		/// Leaves types null, so Load must run (directly, or through FindLines or FindSquares)
		/// before any other member is used.
		/// </summary>
		public MatchGrid()
		{
		}

		public MatchGrid(Field field)
		{
			Load(field);
		}

		public void Load(Field field)
		{
			sizeX = field.SizeX;
			sizeY = field.SizeY;
			types = new ChipType[sizeX, sizeY];
			for (int x = 0; x < sizeX; x++)
				for (int y = 0; y < sizeY; y++)
					types[x, y] = field.IsMatchAllowed(x, y) ? field.Chips[x, y].Type : ChipType.None;
		}

		public ChipType this[Point p]
		{
			get { return types[p.x, p.y]; }
		}

		public void Swap(Point a, Point b)
		{
			var t = types[a.x, a.y];
			types[a.x, a.y] = types[b.x, b.y];
			types[b.x, b.y] = t;
		}

		public void Set(Point p, ChipType type)
		{
			types[p.x, p.y] = type;
		}

		bool Same(int x, int y, ChipType type)
		{
			// Out-of-range coordinates count as a different colour, so runs and squares stop at
			// the field edge without extra checks.
			return x >= 0 && y >= 0 && x < sizeX && y < sizeY && type != ChipType.None && types[x, y] == type;
		}

		// The row run (fixed x) and the column run (fixed y) through a point.
		public List<Point> RowRun(Point p)
		{
			var type = this[p];
			var run = new List<Point>();
			// Steps back to the run's first cell, then collects forward. For example, p = (2, 4)
			// with one colour at y = 3, 4, 5 gives [(2,3), (2,4), (2,5)].
			int y = p.y;
			while (Same(p.x, y - 1, type)) y--;
			for (; Same(p.x, y, type); y++)
				run.Add(new Point(p.x, y));
			return run;
		}

		public List<Point> ColumnRun(Point p)
		{
			var type = this[p];
			var run = new List<Point>();
			int x = p.x;
			while (Same(x - 1, p.y, type)) x--;
			for (; Same(x, p.y, type); x++)
				run.Add(new Point(x, p.y));
			return run;
		}

		// Points of the lines and squares the chip at p takes part in (empty when none).
		public MatchLine MatchAt(Point p)
		{
			var line = new MatchLine();
			if (this[p] == ChipType.None)
				return line;
			var row = RowRun(p);
			var column = ColumnRun(p);
			// The run always contains p, so it has at least one point; only three or more make a
			// line.
			if (row.Count >= 3)
				row.ForEach(x => AddOnce(line, x));
			if (column.Count >= 3)
				column.ForEach(x => AddOnce(line, x));
			foreach (var square in SquaresAt(p))
				square.ForEach(x => AddOnce(line, x));
			return line;
		}

		static void AddOnce(MatchLine line, Point p)
		{
			if (!line.Contains(p))
				line.Add(p);
		}

		List<List<Point>> SquaresAt(Point p)
		{
			var result = new List<List<Point>>();
			var type = this[p];
			// Tries each of the four 2x2 squares that have p as one of their corners.
			for (int dx = -1; dx <= 0; dx++)
				for (int dy = -1; dy <= 0; dy++)
				{
					int x = p.x + dx, y = p.y + dy;
					if (Same(x, y, type) && Same(x + 1, y, type) && Same(x, y + 1, type) && Same(x + 1, y + 1, type))
						result.Add(new List<Point> { new Point(x, y), new Point(x + 1, y), new Point(x, y + 1), new Point(x + 1, y + 1) });
				}
			return result;
		}

		public List<MatchLine> FindLines(Field tempField)
		{
			Load(tempField);
			var result = new List<MatchLine>();
			for (int x = 0; x < sizeX; x++)
				for (int y = 0; y < sizeY; y++)
				{
					var p = new Point(x, y);
					if (this[p] == ChipType.None)
						continue;
					// Starts a run only at its first cell, so each line is reported once however
					// long it is.
					if (!Same(x, y - 1, this[p]))
					{
						var row = RowRun(p);
						if (row.Count >= 3)
							result.Add(new MatchLine(Point.Default, row.ToArray()));
					}
					if (!Same(x - 1, y, this[p]))
					{
						var column = ColumnRun(p);
						if (column.Count >= 3)
							result.Add(new MatchLine(Point.Default, column.ToArray()));
					}
				}
			return result;
		}

		public List<MatchLine> FindSquares(Field tempField)
		{
			Load(tempField);
			var result = new List<MatchLine>();
			// Overlapping squares are all reported; a 2x3 block of one colour gives two.
			for (int x = 0; x + 1 < sizeX; x++)
				for (int y = 0; y + 1 < sizeY; y++)
				{
					var type = types[x, y];
					if (Same(x + 1, y, type) && Same(x, y + 1, type) && Same(x + 1, y + 1, type))
						result.Add(new MatchLine(Point.Default, new Point(x, y), new Point(x + 1, y), new Point(x, y + 1), new Point(x + 1, y + 1)));
				}
			return result;
		}

		public List<MatchLine> FindLinesAndSquares(Field tempField)
		{
			var result = FindLines(tempField);
			result.AddRange(FindSquares(tempField));
			return result;
		}
	}
}
