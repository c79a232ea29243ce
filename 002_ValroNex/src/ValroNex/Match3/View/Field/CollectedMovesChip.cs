/*
 * A moves chip set up by chip type that can glow.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface CollectedMovesChip
	{
		void Init(ChipType type);		
		void Glow();
		GameObject GameObject {get;}
	}
}
