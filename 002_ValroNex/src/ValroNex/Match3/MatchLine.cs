using System.Collections;
using System.Collections.Generic;

namespace ValroNex.Match3
{
	// Points of a line of chips (a match, or a possible move for the hint). SwapPoint is where the
	// moved chip comes from, Point.Default when there is none.
	public class MatchLine : IEnumerable<Point>
	{
		private readonly List<Point> points = new List<Point>();

		public MatchLine()
		{
			SwapPoint = Point.Default;
		}

		public MatchLine(Point swapPoint, params Point[] points)
		{
			SwapPoint = swapPoint;
			this.points.AddRange(points);
		}

		public Point SwapPoint { get; set; }

		public List<Point> Points
		{
			get { return points; }
		}

		public int Count
		{
			get { return points.Count; }
		}

		public bool IsEmpty
		{
			get { return points.Count == 0; }
		}

		public static MatchLine Empty
		{
			get { return new MatchLine(); }
		}

		public void Add(Point point)
		{
			points.Add(point);
		}

		public bool Contains(Point point)
		{
			return points.Contains(point);
		}

		public IEnumerator<Point> GetEnumerator()
		{
			return points.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return points.GetEnumerator();
		}
	}
}
