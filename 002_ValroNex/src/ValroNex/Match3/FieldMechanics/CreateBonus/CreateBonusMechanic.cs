using System.Collections.Generic;
using System.Linq;
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.FieldMechanics.CreateBonus
{
	// Finds the matches on the field and clears them. Lines and squares that share chips make one
	// group; the group's shape gives the bonus born in it: five in a line a colour bomb, a row
	// crossing a column (L, T, +) an area bomb, four in a line a line bonus along it, a 2x2 square
	// a seeker, three in a line none.
	public class CreateBonusMechanic : FieldMechanic
	{
		private readonly MatchGrid grid = new MatchGrid();
		private bool hasMatches;

		public bool HasMatches()
		{
			return hasMatches;
		}

		public bool Process(Field field, bool locked)
		{
			var groups = FindGroups(field);
			hasMatches = groups.Count > 0;
			if (!locked)
			{
				foreach (var group in groups)
					Clear(field, group);
			}
			return hasMatches;
		}

		private class Group
		{
			public readonly List<Point> points = new List<Point>();
			public readonly List<MatchLine> rows = new List<MatchLine>();
			public readonly List<MatchLine> columns = new List<MatchLine>();
			public readonly List<MatchLine> squares = new List<MatchLine>();

			public bool Touches(MatchLine line)
			{
				return line.Points.Any(points.Contains);
			}

			public void Add(MatchLine line, List<MatchLine> kind)
			{
				kind.Add(line);
				foreach (var p in line.Points)
					if (!points.Contains(p))
						points.Add(p);
			}

			public void Merge(Group other)
			{
				other.rows.ForEach(x => Add(x, rows));
				other.columns.ForEach(x => Add(x, columns));
				other.squares.ForEach(x => Add(x, squares));
			}
		}

		private List<Group> FindGroups(Field field)
		{
			var groups = new List<Group>();
			foreach (var line in grid.FindLines(field))
			{
				bool isRow = line.Points[0].x == line.Points[1].x;
				AddToGroups(groups, line, isRow ? (System.Func<Group, List<MatchLine>>)(g => g.rows) : g => g.columns);
			}
			foreach (var square in grid.FindSquares(field))
				AddToGroups(groups, square, g => g.squares);
			return groups;
		}

		private static void AddToGroups(List<Group> groups, MatchLine line, System.Func<Group, List<MatchLine>> kind)
		{
			Group target = null;
			foreach (var group in groups.ToList())
			{
				if (!group.Touches(line))
					continue;
				if (target == null)
				{
					target = group;
				}
				else
				{
					target.Merge(group);
					groups.Remove(group);
				}
			}
			if (target == null)
			{
				target = new Group();
				groups.Add(target);
			}
			target.Add(line, kind(target));
		}

		private void Clear(Field field, Group group)
		{
			var points = group.points.ToArray();
			var type = field.Chips[points[0]].Type;
			int longest = group.rows.Concat(group.columns).Select(x => x.Count).DefaultIfEmpty(0).Max();

			BaseChip bonus = null;
			Point position = Point.Default;
			if (longest >= 5)
			{
				var line = group.rows.Concat(group.columns).First(x => x.Count >= 5);
				bonus = new BaseChip(ChipType.ColorBomb, ChipBonusType.ColorBomb);
				position = ChoosePosition(field, line.Points, line.Points[line.Count / 2]);
			}
			else if (group.rows.Count > 0 && group.columns.Count > 0)
			{
				var crossing = group.rows.SelectMany(x => x.Points).Where(p => group.columns.Any(c => c.Contains(p))).DefaultIfEmpty(group.points[0]).First();
				bonus = new BaseChip(type, ChipBonusType.AOEStage1);
				position = ChoosePosition(field, group.points, crossing);
			}
			else if (longest == 4)
			{
				bool isRow = group.rows.Count > 0;
				var line = isRow ? group.rows[0] : group.columns[0];
				bonus = new BaseChip(type, isRow ? ChipBonusType.Horizontal : ChipBonusType.Vertical);
				position = ChoosePosition(field, line.Points, line.Points[1]);
			}
			else if (group.squares.Count > 0)
			{
				bonus = new BaseChip(type, ChipBonusType.Seeker);
				position = ChoosePosition(field, group.squares[0].Points, group.squares[0].Points[0]);
			}

			if (bonus != null)
			{
				Modify(new DeleteMatchLineCreatesBonus(points, position, bonus), field);
				return;
			}

			var explosionStart = points.Where(p => field.Chips[p].IsBonus).DefaultIfEmpty(Point.Default).First();
			if (explosionStart != Point.Default)
				Modify(new DeleteMatchLineWithExplosion(points, explosionStart), field);
			else
				Modify(new DeleteMatchLine(points), field);
		}

		// Where the bonus is born: the chip the player just moved, else the given point, keeping
		// clear of chips that are bonuses already or held in ice.
		private static Point ChoosePosition(Field field, IList<Point> candidates, Point preferred)
		{
			foreach (var p in candidates)
				if (field.Chips[p].State == ChipState.MoveEnd && IsPlain(field.Chips[p]))
					return p;
			if (IsPlain(field.Chips[preferred]))
				return preferred;
			foreach (var p in candidates)
				if (IsPlain(field.Chips[p]))
					return p;
			return preferred;
		}

		private static bool IsPlain(Chip chip)
		{
			return !chip.IsBonus && !chip.HasBarrier;
		}
	}
}
