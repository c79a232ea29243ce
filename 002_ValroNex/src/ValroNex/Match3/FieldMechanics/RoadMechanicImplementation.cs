using Discord;
using UnityDI;
using ValroNex.Match3.FieldModifications;
using ValroNex.Match3.Settings;

namespace ValroNex.Match3.FieldMechanics
{
	// After each swap, once the field has settled and the delay has passed, every lily moves one
	// cell along its road with its chip; the lily at the road's end goes back to its start.
	[InjectableObject(InjectableScope.Level, typeof(RoadMechanic))]
	public class RoadMechanicImplementation : FieldMechanic, RoadMechanic
	{
		[Dependency]
		private Match3Settings settings;

		private bool pending;
		private int delay;

		public void NotifySwap(Field field)
		{
			pending = field.Roads.Length > 0;
			delay = settings.RoadsDelayTicks;
		}

		public void Process(Field field)
		{
			if (!pending || !IsSettled(field))
				return;
			if (delay-- > 0)
				return;
			pending = false;
			foreach (var road in field.Roads)
			{
				var points = road.Points;
				int last = points.Count - 1;
				if (last < 1)
					continue;
				Modify(new MoveOnRoadEnds(points[last], points[0]), field);
				for (int i = last - 1; i >= 0; i--)
					Modify(new MoveOnRoadLily(points[i], points[i + 1]), field);
			}
		}
	}
}
