/*
 * BeginCount clears the set and starts counting. Each Process during counting adds the chips that
 * are in a dismiss state. Being a set, a chip seen over several passes counts once. EndCount fixes
 * the result.
 */
using System.Collections.Generic;
using Discord;
using UnityDI;
using ValroNex.Match3.Settings;

namespace ValroNex.Match3.FieldMechanics
{
	// Counts the chips destroyed between a swap and the end of its cascade.
	public class CascadeCounter
	{
		[Dependency]
		private Match3Settings settings;

		private readonly HashSet<Chip> destroyed = new HashSet<Chip>();
		private bool counting;
		private int result;

		public CascadeCounter()
		{
			Core.BuildUp(this);
		}

		public void BeginCount()
		{
			destroyed.Clear();
			counting = true;
		}

		public void EndCount()
		{
			result = destroyed.Count;
			counting = false;
		}

		public void Process(Field field)
		{
			if (!counting)
				return;
			field.Chips.ForEach((point, chip) =>
			{
				if (chip.State == ChipState.Dismiss || chip.State == ChipState.DismissEnd)
					destroyed.Add(chip);
			});
		}

		public int GetResult()
		{
			// While counting, the live count is returned; after EndCount, the frozen result is
			// returned.
			return counting ? destroyed.Count : result;
		}

		public CascadeSize GetResultSize()
		{
			int count = GetResult();
			if (count == 0)
				return CascadeSize.Empty;
			// The large threshold is checked first. Example: with huge 10 and average 5, counts 0,
			// 3, 7 and 12 give Empty, Small, Medium and Large.
			if (count >= settings.HugeCascadeSize)
				return CascadeSize.Large;
			if (count >= settings.AverageCascadeSize)
				return CascadeSize.Medium;
			return CascadeSize.Small;
		}
	}
}
