/*
 * A shovel that falls to a target over a given height and time, digs in and out, and detaches.
 */
using UnityEngine;

namespace ValroNex.Match3.Animal.Little
{
	public interface Shovel
	{
		void Fall(Vector3 target, float height, float time);
		void Detach();

		GameObject GameObject { get; }
		void DigIn ();
		void DigOut ();
	}
}
