/*
 * A collected item moving from start to end with an array of durations, exploding and finishing
 * its move.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface CollectedDropItem
	{
		void Init(Vector2 start, Vector2 end, float[] durations);
		void StartMove();
		void Explode();
		void FinishMove();
		GameObject GameObject { get; }
	}
}
