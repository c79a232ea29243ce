/*
 * An explosion placed at a position and set off.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface TriggeredExplosion 
	{
		void Place(Vector2 position);
		void Explode();
	}
}
