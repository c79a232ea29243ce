/*
 * Carries what the UI needs to show one goal hit: the goal's UI spot, its order within the tick,
 * an optional animation location and two callbacks, applied and then finished.
 */
using System;
using UnityEngine;
using Discord;

namespace ValroNex.Match3
{
	public struct GoalViewData
	{
		public static GoalViewData Default;

		public int Spot { get; private set; }
		public int Index { get; private set; }
		/// <summary>
		/// ValueType.Equals compares fields, and the constructor sets initialized, so any value it
		/// builds differs from Default.
		/// </summary>
		public bool IsDefault { get { return Equals(default(GoalViewData)); } }
		public bool HasCustomLocation { get { return customLocation != Vector3.zero; } }
		
		private bool initialized;
		private Action<int> apply;
		private Action finished;
		private Vector3 customLocation;
		public Vector3 CustomLocation { get { return customLocation; } }

		public GoalViewData(int uiSpot, int index, Action<int> apply, Action finished, Vector3 location) : this()
		{
			Check.NotNull(apply, "Apply delegate is null");
			this.Spot = uiSpot;
			this.apply = apply;
			this.Index = index;
			this.initialized = true;
			this.finished = finished;
			this.customLocation = location;
		}

		public void Apply()
		{
			if (apply != null)
				apply(Spot);
			if (finished != null)
				finished();
		}
	}
}
