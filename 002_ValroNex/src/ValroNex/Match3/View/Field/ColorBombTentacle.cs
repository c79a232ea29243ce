/*
 * A tentacle aimed at a target position that reaches there and comes back, each over a duration.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface ColorBombTentacle
	{
		void Initialize(Vector2 targetPosition);
		void There(float duration);
		void BackAgain(float duration);
		GameObject GameObject { get; }
	}
}
