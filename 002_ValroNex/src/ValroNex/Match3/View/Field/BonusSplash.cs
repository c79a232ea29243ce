/*
 * A splash set up from a bonus chip and cast over a duration.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface BonusSplash
	{
		void Initialize(BaseChip bonus);
		void Cast(float duration);
		GameObject GameObject { get; }
	}
}
