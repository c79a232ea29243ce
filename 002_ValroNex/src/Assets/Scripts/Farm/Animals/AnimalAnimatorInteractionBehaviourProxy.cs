/*
 * Empty implementations of every interaction callback, exposed by AnimalAnimator when the current
 * behaviour handles no interaction.
 */
using ValroNex.Wishes;
using UnityEngine;

namespace ValroNex.Farm.Animals
{
	public class AnimalAnimatorInteractionBehaviourProxy : AnimalAnimatorInteractionBehaviour
	{
		public void OnAnimalZoomedIn()
		{
		}

		public void OnAnimalZoomedOut()
		{
		}

		public void OnInteractionStarted(object data = null)
		{
		}

		public void OnInteractionStopped(bool isFinished)
		{
		}
	}
}
