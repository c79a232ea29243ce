/*
 * Keeps its own copy of the settings' cells, so later edits to the settings leave it unchanged;
 * Points gives a read-only view.
 */
using System.Collections.Generic;

namespace ValroNex.Match3.FieldMechanics.Roads
{
	public class Road
	{
		private readonly List<Point> points;

		public Road(RoadSettings settings)
		{
			points = new List<Point>(settings.points);
		}

		public IList<Point> Points
		{
			get { return points.AsReadOnly(); }
		}

		public bool ContainsPoint(Point point)
		{
			return points.Contains(point);
		}
	}
}
