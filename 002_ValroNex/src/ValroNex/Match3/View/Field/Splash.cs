/*
 * A colored splash cast over a duration with a callback.
 */
using UnityEngine;
using System;

namespace ValroNex.Match3.View.Field
{
	public interface Splash
	{
		void SetColor(Color color);
		void Cast(float duration, Action action);
		GameObject GameObject { get; }
	}
}
