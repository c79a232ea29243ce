using System.Collections.Generic;
using Discord;
using UnityDI;
using ValroNex.Match3.FieldModifications;
using ValroNex.Match3.Settings;

namespace ValroNex.Match3.FieldMechanics
{
	// On a windy level, after each swap, once the field has settled and the delay has passed, the
	// wind blows the movable chips of each row one cell to the right; the last goes round to the
	// row's first movable cell.
	[InjectableObject(InjectableScope.Level)]
	public class WindMechanic : FieldMechanic
	{
		[Dependency]
		private Match3Settings settings;

		private bool pending;
		private int delay;

		public void NotifySwap(Field field, Point from, Point to)
		{
			pending = field.AffectedByWind;
			delay = settings.WindDelayTicks;
		}

		public void Process(Field field, bool locked)
		{
			if (!pending || locked || !IsSettled(field))
				return;
			if (delay-- > 0)
				return;
			pending = false;
			for (int x = 0; x < field.SizeX; x++)
			{
				var row = new List<Point>();
				for (int y = 0; y < field.SizeY; y++)
				{
					var p = new Point(x, y);
					if (field.IsSwapAllowed(p) && field.Chips[p].Exists && !field.Chips[p].IsDropItem)
						row.Add(p);
				}
				int last = row.Count - 1;
				if (last < 1)
					continue;
				for (int i = last - 1; i >= 0; i--)
					Modify(new WindMove(row[i], row[i + 1], true, false), field);
				for (int i = 0; i < last; i++)
					Modify(new WindMove(row[i], row[i + 1], false, true), field);
				Modify(new WindMove(row[last], row[0], false, true), field);
			}
		}
	}
}
