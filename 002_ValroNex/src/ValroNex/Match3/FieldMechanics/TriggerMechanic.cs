using System.Collections.Generic;
using Discord;
using UnityDI;
using ValroNex.Match3.FieldModifications;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldMechanics
{
	// Trigger chips count the player's swaps down on their move timer; when a timer runs out, the chip
	// goes off and hits its cell and the four around it.
	[InjectableObject(InjectableScope.Level)]
	public class TriggerMechanic : FieldMechanic
	{
		[Dependency]
		private Reference<ViewController> viewController;

		private readonly HashSet<Chip> armed = new HashSet<Chip>();

		public void NotifySwap(Field field)
		{
			field.Chips.ForEach((point, chip) =>
			{
				if (chip.Type == ChipType.Trigger && chip.MoveTimer > 0)
				{
					chip.MoveTimer--;
					armed.Add(chip);
					viewController.Value.UpdateMoveTimer(point, chip.MoveTimer);
				}
			});
		}

		public void Process(Field field)
		{
			var points = new List<Point>();
			field.Chips.ForEach((point, chip) =>
			{
				if (chip.MoveTimer == 0 && chip.IsAllowState && armed.Remove(chip))
				{
					viewController.Value.TriggeredExplosion(point);
					points.Add(point);
					points.AddRange(field.GetNeighbors(point));
				}
			});
			if (points.Count > 0)
				Modify(new ProcessPositions(points.ToArray()), field);
		}
	}
}
