/*
 * Classifies animal conditions: six conditions, None among them, count as static, and every other
 * condition counts as an event, including the two-color bomb conditions. The animator uses these
 * tests to decide whether a new condition may replace the current one and whether it is in a
 * static state.
 */
using ValroNex.Match3.Animal.Animation;
using UnityEngine;

namespace ValroNex.Match3.Animal
{
	public static class Match3AnimalStateExtension
	{
		public static bool IsEvent(this Animal.AnimalCondition state)
		{
			return !IsStatic(state);
		}

		public static bool IsStatic(this Animal.AnimalCondition state)
		{
			switch (state)
			{
				case Animal.AnimalCondition.None:
				case Animal.AnimalCondition.Static:
				case Animal.AnimalCondition.Fear:
				case Animal.AnimalCondition.StartUpThornsLaunchStatic:
				case Animal.AnimalCondition.StartUpThornsBaseStatic:
				case Animal.AnimalCondition.StartUpThornsFreeStatic:
				{
					return true;
				}
				default:
				{
					return false;
				}
			}
		}

		public static bool IsTwoColorBombAnims(this Animal.AnimalCondition state)
		{
			switch (state)
			{
				case Animal.AnimalCondition.TwoColorBombs:
				case Animal.AnimalCondition.TwoColorBombsBegin:
				case Animal.AnimalCondition.TwoColorBombsLanding:
				case Animal.AnimalCondition.TwoColorBombsJump:
				case Animal.AnimalCondition.TwoColorBombsEnd:
				return true;
			}

			return false;
		}
	}
}
