/*
 * View for a double color bomb: sprites placed at the explosion and combination points, a timed
 * combine, combination and explosion particles each started and stopped, and hiding.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface ICombinationColorBombAndColorBomb 
	{
		void PlaceSprites(Vector2 explosionPoint, Vector2 combinationPoint);

		void Combine(float combineTime);

		void PlayCombinationParticles();
		void StopCombinationParticles();

		void PlayExplosionParticles();
		void StopExplosionParticles();

		void Hide();

		GameObject GameObject { get; }
	}
}
