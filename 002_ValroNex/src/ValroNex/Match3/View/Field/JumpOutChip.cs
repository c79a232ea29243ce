/*
 * A chip copy at a position that jumps, or jumps off screen, over a time.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface JumpOutChip
	{
		void Init(BaseChip chip, Vector3 position);
		void Jump(float time);
		void JumpScreen(float time);
		GameObject GameObject { get; }
	}
}
