/*
 * Base for scene objects that run tutorial blocks. A subclass passes its blocks to Activate, which
 * initialises them, checks them once, and then rechecks all of them whenever the trigger system
 * reports any ready trigger. Subscriptions are undone once, on core stop or on destruction,
 * whichever comes first.
 */
using System.Collections.Generic;
using Discord;
using ValroNex.Triggers;
using Opencoding.CommandHandlerSystem;
using UnityDI;
using UnityEngine;
using ValroNex.Tutorial;

namespace ValroNex
{
	public abstract class TutorialController : BaseMonoBehaviour 
	{
		[Dependency] protected TriggerSystem triggerSystem;
		[Dependency] protected Core core;

		/// <summary>
		/// Set when the core stops, so OnDestroy does not dispose a second time.
		/// </summary>
		private bool isCoreStopped;

        protected readonly List<TutorialBlock> tutorialBlocks = new List<TutorialBlock>();

		protected virtual FarmTutorialPanel TutorialPanel { get { return null; }}

		private void Awake ()
		{
			BuildUp();
		}

		protected void Activate ( IEnumerable<TutorialBlock> blocks )
		{
			tutorialBlocks.AddRange(blocks);
			tutorialBlocks.ForEach(b => b.Init());
			// Checked before subscribing, so conditions that are already met take effect at once.
			CheckTriggers();
			CommandHandlers.RegisterCommandHandlers(this);
			triggerSystem.TriggerReady += OnTriggerReady;
			core.onStop += OnCoreStop;
		}

		private void OnCoreStop()
		{
			isCoreStopped = true;
			Dispose();
		}

		private void OnDestroy()
		{
			if(isCoreStopped == false)
            	Dispose();
		}

		private void Dispose()
		{
			CommandHandlers.UnregisterCommandHandlers(this);
			triggerSystem.TriggerReady -= OnTriggerReady;
			core.onStop -= OnCoreStop;
			tutorialBlocks.ForEach(b=>b.OnDestroy());
		}

		private void OnTriggerReady ( string key )
		{
			CheckTriggers ();
		}

		public void CheckTriggers ()
		{
			tutorialBlocks.ForEach(b=>b.CheckTriggers());
		}

		/// <summary>
		/// Marks every block FINISHED in the trigger system, then hides the panel when a subclass
		/// provides one.
		/// </summary>
		protected virtual void SkipTutorial ()
		{
			tutorialBlocks.ForEach(b=>
			{
				triggerSystem.ChangeBlockStatus ( b.BlockId, BlockStatus.FINISHED );
			});
			if ( TutorialPanel != null )
			{
				TutorialPanel.Hide ( false );
			}
		}
	}
}
