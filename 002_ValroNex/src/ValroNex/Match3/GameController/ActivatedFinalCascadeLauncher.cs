/*
 * Runs the end-of-level cascade in steps once it has been launched. Launch acts a single time.
 * Each later Process call first spawns any pending cascade chips. Only when no animation runs and
 * no bonus is activated does it then activate the cascade, run its post-finish step, and finally
 * call onFinish once.
 */
using System;
using Discord;
using UnityDI;
using ValroNex.Match3.View;
using ValroNex.Match3.FieldMechanics;

namespace ValroNex.Match3.GameController
{
	internal class ActivatedFinalCascadeLauncher : FinalCascadeLauncher
	{
		[Dependency]
		protected Reference<ViewController> viewControllerRef;

		private FinalCascade finalCascade;
		private Action onStart;
		private Action onFinish;

		private bool launched;

		public ActivatedFinalCascadeLauncher(Action onStart, Action onFinish)
		{
			Core.BuildUp(this);
			this.onStart = onStart;
			this.onFinish = onFinish;
			finalCascade = new FinalCascade();
		}

		private ViewController ViewController 
		{
			get { return viewControllerRef.Value; }
		}

		public void Launch(Field field)
		{
			// A second Launch returns at once, so field.OnFinalCascadeLaunched and onStart run
			// only once.
			if (launched)
			{
				return;
			}
			field.OnFinalCascadeLaunched();
			onStart();
			launched = true;
		}
		
		public void Process(Field field)
		{
			// Before Launch, Process does nothing.
			if (!launched)
			{
				return;
			}

			if (finalCascade.HasChipsToCreate)
			{
				finalCascade.SpawnFinalCascadeChips(field);
			}
			else if (ViewController.AllAnimationsFinished && field.NoActivatedBonuses)
			{
				// The checks are ordered, so onFinish comes only after the cascade reports
				// finished and no post-finish action remains.
				if (!finalCascade.IsFinished(field))
				{
					finalCascade.Activate(field);
				}
				else if (finalCascade.HasPostFinishAction)
				{
					finalCascade.PostFinish(field);
				}
				else if (onFinish != null)
				{
					onFinish();
					// Cleared so that later Process calls never call it again.
					onFinish = null;
				}
			}
		}
	}
}
