/*
 * Initializes a view component from a base chip.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
	public interface ChipComponent
	{
		void Initialize(BaseChip chip);
	}
}
