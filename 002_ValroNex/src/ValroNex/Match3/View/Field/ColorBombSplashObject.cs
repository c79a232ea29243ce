/*
 * A splash played for a duration and stopped with a callback.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface ColorBombSplashObject
	{
		void Play(float duration);
		void Stop(System.Action action);
		GameObject GameObject { get; }
	}
}
