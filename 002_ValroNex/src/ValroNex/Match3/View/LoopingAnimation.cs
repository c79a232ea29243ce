/*
 * Base for animations that repeat after a delay. The delay is stored before Core.BuildUp fills the
 * dependency fields, and Enable and Disable reach the subclass hooks only while CanShow is true.
 */
namespace ValroNex.Match3.View
{
	using UnityEngine;
	using Discord;
	using UnityDI;

	public abstract class LoopingAnimation
	{
        [Dependency]
	    protected Core core;
		[Dependency]
		protected Reference<ViewController> viewController;

		protected float waitingDelay;
        protected Coroutine waitingCoroutine;
		protected bool waitingFinished;

		public LoopingAnimation(float delay)
		{
			waitingDelay = delay;
			Core.BuildUp(this);
		}

		/// <summary>
		/// Defaults to false, so nothing plays until a caller sets it.
		/// </summary>
		public bool CanShow { get; set; }

		public void Enable()
		{
			if (!CanShow)
			{
				return;
			}
			OnEnable();
		}

		public void Disable()
		{
			if (!CanShow)
			{
				return;
			}
			OnDisable();
		}

		protected abstract void OnEnable();
		protected abstract void OnDisable();
	}
}
