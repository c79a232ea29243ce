/*
 * A launcher with no cascade: Launch calls onStart once, and Process does nothing.
 */
using System;
using Discord;
using UnityDI;
using ValroNex.Match3.View;
using ValroNex.Match3.FieldMechanics;

namespace ValroNex.Match3.GameController
{
	internal class DeactivatedFinalCascadeLauncher : FinalCascadeLauncher
	{
		private Action onStart;

		public DeactivatedFinalCascadeLauncher(Action onStart)
		{
			this.onStart = onStart;
		}

		public void Launch(Field field)
		{
			onStart();
			// Replaced by an empty action so that later Launch calls do nothing.
			onStart = () => {};
		}

		public void Process(Field field)
		{
			return;
		}
	}
}
