/*
 * A container chip view set up from a base chip.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface CellContainerChip
	{
		void Init(BaseChip chip);
	}
}
