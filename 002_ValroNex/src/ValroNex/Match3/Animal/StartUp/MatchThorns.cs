/*
 * Thorns placed with a position and rotation, broken by numbered iteration, and destroyed.
 */
using UnityEngine;

namespace ValroNex.Match3.Animal.StartUp
{
	public interface MatchThorns
	{
		void Place(Vector3 position, Vector3 rotation);
		void Break(int iteration);
		void Destroy();
	}
}
