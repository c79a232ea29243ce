/*
 * A step effect object that can be launched and destroyed.
 */
using UnityEngine;

namespace ValroNex.Match3.Animal.Little
{
	public interface StepFX
	{		
		GameObject GameObject { get; }
		void Launch();
		void Destroy();
	}
}
