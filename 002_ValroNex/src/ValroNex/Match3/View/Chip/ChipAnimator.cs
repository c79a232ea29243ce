/*
 * Chip animator access plus sorting-order control: move up, move down, restore, or set directly.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
	public interface ChipAnimator
	{
		bool Active { get; }
		Animator Animator { get; }
		void MoveUpOrderInLayer();
		void MoveDownOrderInLayer();
		void RestoreOrderInLayer();
		void SetOrderInLayer(int v);
	}
}
