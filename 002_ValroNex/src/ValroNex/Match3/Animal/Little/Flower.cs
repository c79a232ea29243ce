/*
 * A scene object that can detach itself.
 */
using UnityEngine;

namespace ValroNex.Match3.Animal.Little
{
	public interface Flower
	{
		GameObject GameObject { get; }
		void Detach();
	}
}
