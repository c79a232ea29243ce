/*
 * Contract for a bubble that exposes its scene object, says whether it suits the moment, and
 * prepares itself for display.
 */
using UnityEngine;

namespace ValroNex.Farm.UI.OrderKeeperBubbles
{
	public interface Bubble
	{
		GameObject GameObject { get; }
		bool IsSuitable();
		void PrepareToShow();
	}
}
