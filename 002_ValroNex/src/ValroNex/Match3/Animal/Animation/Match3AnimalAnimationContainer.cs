/*
 * Abstract asset that pairs a serialized animal condition with an AnimalAnimation built by a
 * subclass.
 */
using Discord;
using ValroNex.Match3.Animal;
using UnityEngine;

namespace ValroNex.Match3.Animal.Animation
{
	public abstract class Match3AnimalAnimationContainer : BaseScriptableObject
	{
		[SerializeField]
		private Animal.AnimalCondition state;

		public Animal.AnimalCondition State { get { return state; } }

		public abstract AnimalAnimation GetAnimation ();
	}
}
