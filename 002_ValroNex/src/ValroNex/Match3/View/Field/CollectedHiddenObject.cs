/*
 * A collected hidden object built from its settings that opens, moves, rotates back to zero over a
 * duration, and is destroyed.
 */
using ValroNex.Match3.PositionMechanics.HiddenObjects;
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface CollectedHiddenObject
	{
		GameObject gameObject { get; }
		void Init(HiddenObjectSettings settings);
		void Open();
		void Move();
		void RotateToZero(float duration);
		void Destroy();
	}
}
