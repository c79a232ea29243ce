/*
 * Serializable names of an animation's begin, loop and end Animator states, together with a loop
 * time. ToHash converts the names with Animator.StringToHash once, so callers can play and compare
 * states by integer hash, and passes the loop time through unchanged as Time.
 */
using System;
using UnityEngine;
using ValroNex.Match3.Animal;

namespace ValroNex.Match3.Animal.Animation
{
	[Serializable]
	public class ThreeStateAnim
	{
		[SerializeField]
		public string beginName;

		[SerializeField]
		public string loopName;

		[SerializeField]
		public string endName;

		[SerializeField]
		public float loopTime;

		public ThreeStateHash ToHash()
		{
			return new ThreeStateHash(beginName, loopName, endName, loopTime);
		}
	}

	public class ThreeStateHash
	{
		private int beginHash;
		private int loopHash;
		private int endHash;
		private float loopTime;

		public ThreeStateHash(string beginState, string loopState, string endState, float loopTime)
		{
			beginHash = Animator.StringToHash(beginState);
			loopHash = Animator.StringToHash(loopState);
			endHash = Animator.StringToHash(endState);
			this.loopTime = loopTime;
		}

		public int Begin { get { return beginHash; } }
		public int Loop { get { return loopHash; } }
		public int End { get { return endHash; } }
		public float Time { get { return loopTime; } }
	}
}
