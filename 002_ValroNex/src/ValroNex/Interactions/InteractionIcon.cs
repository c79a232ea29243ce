/*
 * Icon contract tied to an animal view: it reports pointer down and up, plus the start, float
 * progress and end of an interaction of one InteractionType.
 */
using UnityEngine;
using ValroNex.Farm.MapObjects.Animals;
using System;

namespace ValroNex.Interactions
{
	public interface InteractionIcon 
	{
		event Action<object> InteractionStarted;
		event Action<float> InteractionProgress;
		event Action<bool> InteractionEnded;
		event Action PointerUp;
		event Action PointerDown;
		InteractionType InteractionType { get; }
		void SetActive(bool active);
		AnimalView Owner { get; set; }
		void OnTap();
	}
}
