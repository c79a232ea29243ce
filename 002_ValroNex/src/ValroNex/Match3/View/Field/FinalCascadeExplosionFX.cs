/*
 * An explosion effect placed at a position, exploded and destroyed.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface FinalCascadeExplosionFX
	{
		void Place(Vector3 position);
		void Explode();
		void Destroy();
		GameObject GameObject { get; }
	}
}
