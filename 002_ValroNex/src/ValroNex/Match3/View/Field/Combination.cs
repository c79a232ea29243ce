/*
 * Two-chip combination view: placed, given two chips and their positions, combined over time,
 * glowing, and hidden.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
	public interface Combination
	{
		void Place(Vector2 point);
		void InitChips(BaseChip one, BaseChip two);
		void PlaceChips(Vector2 one, Vector2 two);
		void Combine(float time);
		void Hide();
		void Glow(float time);
		GameObject GameObject { get; }
	}
}
