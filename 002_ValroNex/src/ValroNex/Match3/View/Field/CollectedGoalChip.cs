/*
 * A collected goal chip set up from a base chip and played.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface CollectedGoalChip
	{
		void Init(BaseChip chip);
		void Play();
		GameObject GameObject { get; }
	}
}
