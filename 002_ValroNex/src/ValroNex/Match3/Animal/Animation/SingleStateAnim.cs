/*
 * Serializable Animator state name, plus its conversion to the integer hash used in Animator
 * calls.
 */
using System;
using UnityEngine;
using ValroNex.Match3.Animal;

namespace ValroNex.Match3.Animal.Animation
{
	[Serializable]
	public class SingleStateAnim
	{
		[SerializeField]
		public string stateName;

		public SingleStateHash ToHash()
		{
			return new SingleStateHash(stateName);
		}
	}

	public class SingleStateHash
	{
		private int hash;

		public SingleStateHash(string state)
		{
			hash = Animator.StringToHash(state);
		}

		public int Hash { get { return hash; } }
	}
}
