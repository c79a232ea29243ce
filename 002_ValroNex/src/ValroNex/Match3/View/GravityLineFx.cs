/*
 * A line effect moved to a position over time, with optional start and complete callbacks, a
 * completion event, and show and hide.
 */
using System;
using UnityEngine;

namespace ValroNex.Match3.View
{
	public interface GravityLineFx
	{
		event Action OnComplete;
		GameObject GameObject { get; }
		void MoveTo(Vector3 position, float time, Action onStart = null, Action onComplete = null);
		void Show();
		void Hide();
	}
}
