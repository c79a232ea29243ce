/*
 * Bubble contract with three display modes: plain text, a single sprite, or a message built from
 * random goals.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Farm.UI.OrderKeeperBubbles
{
	public interface OrderKeeperBubble
	{
		GameObject gameObject { get; }
		void ShowSimpleText(string text);
		void ShowSimpleIcon(Sprite sprite);
		void ShowRandomGoalsBasedMessage();
	}
}
