/*
 * A coin trail between two points, launched over a time, with blink stop and destruction.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface CoinTrail
	{
		void Init(Vector3 from, Vector3 to);
		void Launch(float time);
		void StopBlink();
		void Destroy();

		GameObject GameObject { get; }
	}
}
