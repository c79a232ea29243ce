/*
 * One animation bound to an AnimalCondition, with play and stop calls, start and finish events, a
 * progress phase, a settable animator, and three hooks that take an animator state hash.
 */
using UnityEngine;
using System;

namespace ValroNex.Match3.Animal.Animation
{
	public interface AnimalAnimation
	{
		AnimalCondition State { get; }
		AnimationProgress Progress { get; }
		Match3AnimalAnimator AnimalAnimator { get; set; }
		event Action OnStart;
		event Action OnFinish;
		void Play();
		void Stop();
		void OnStateEnter(int hash);
		void OnStateExit(int hash);
		void OnStateFinish(int hash);
	}
}
