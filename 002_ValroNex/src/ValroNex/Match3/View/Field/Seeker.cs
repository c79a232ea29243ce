/*
 * A seeker set up from a chip and a target that turns toward it, flies and explodes; turning and
 * flight each take a duration.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface Seeker
	{
		void Initialize(BaseChip chip, Vector2 targetPosition);
		void LookAt(float duration);
		void Fly(float duration);
		void Explode();
		GameObject GameObject { get; }
	}
}
