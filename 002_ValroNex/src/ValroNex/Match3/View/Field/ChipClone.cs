/*
 * A chip copy that forms a combination at a local position over a duration and can be destroyed.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface ChipClone
	{
		void Init(BaseChip chip);
		void CreateCombination(Vector2 localPosition, float duration);
		void Destroy();
	}
}
