/*
 * An effect played at a position, with an optional callback that defaults to null.
 */
using System;
using UnityEngine;

namespace ValroNex.Match3.Animal.Little
{
	public interface PuppyFX
	{
		void PlayAt(Vector3 position, Action someAction = null);
		
		GameObject gameobject { get; }
	}
}
