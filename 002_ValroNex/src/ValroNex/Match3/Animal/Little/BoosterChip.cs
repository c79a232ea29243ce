/*
 * A chip object set up from a BaseChip that drops to a position and is given a lifetime together
 * with a callback.
 */
using System;
using UnityEngine;

namespace ValroNex.Match3.Animal.Little
{
	public interface BoosterChip
	{
		GameObject GameObject { get; }
		void Init(BaseChip chip);
		
		void DropTo(Vector3 position);
		void SetLifeTime(float time, Action action);
	}
}
