/*
 * An effect object that can explode and stop.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface TwoColorBombDogFX
	{
		void Explode();
		void Stop();

		GameObject GameObject { get; }
	}
}
