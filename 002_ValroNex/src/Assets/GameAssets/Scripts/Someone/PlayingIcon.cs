/*
 * Icon contract where Init takes an end value, Activate starts it, and three events report start,
 * progress with a callback, and finish.
 */
using UnityEngine;
using System;

namespace ValroNex.Farm.UI
{
	public interface PlayingIcon
	{
		event Action<object> PlayingStarted;
		event Action<float, Action> PlayingProgress;
		event Action<bool> PlayingFinished;
		void Init(int playingEndValue);
		void Activate();
	}
}
