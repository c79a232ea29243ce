/*
 * Contract for the match animal: it is told about board events such as swaps, taps, goals,
 * cascades, hints and each bonus explosion, and answers queries about its position, idleness and
 * whether it is free.
 */
using UnityEngine;
using System;
using ValroNex.Match3.View;

namespace ValroNex.Match3.Animal
{
	public interface Match3Animal
	{
		void OnSwap();
		void OnTap();
		void OnCollectGoal();
		void OnContinuePlay();
		void OnMediumCascadeFinished();
		void OnLargeCascadeFinished();
		void OnBoosterHint();
		void OnFinalCascadeLaunched();
		void OnFinalCascadeFinished();
		void OnSeekerActivation();
		void OnSeekerExplosion();
		void OnLineExplosion();
		void OnAOEBomb1Explosion();
		void OnAOEBomb2Explosion();
		void OnColorBombActivated();
		void OnColorBombExploded();
		void OnBonusCombination();
		void OnSeekerBonusActivation();
		void OnSeekerBonusExplosion();
		/// <summary>
		/// Only the final cascade jump and drop-off take arguments, a target and a time; every
		/// other notification has no parameters.
		/// </summary>
		void OnFinalCascadeJump(Vector3 target, float time);
		void OnFinalCascadeDropOff(float time);
		void OnTwoColorBombs();
		void OnDeleteMatchLine();
		
		bool IsFree { get; }
		/// <summary>
		/// TryToSetFree hands back an Action rather than a result flag, so callers receive a
		/// delegate instead of a yes or no.
		/// </summary>
		Action TryToSetFree();
		Vector3 WorldPosition();
		GameObject GameObject { get; }
		bool IsIdle { get; }
	}
}
