/*
 * Goal that counts progress toward a fixed target for one resource, both taken from its Settings.
 * DoneCount starts at zero, and CoinCount is tracked separately without a limit.
 */
using System;
using UnityEngine;
using Discord;
using ValroNex.Wishes;

namespace ValroNex.Match3
{
	public abstract class ResourceGoal : Goal
	{
		private Settings settings;

		public ResourceGoal(Settings settings)
		{
			this.settings = settings;
			DoneCount = 0;
		}

		public Resource Resource { get { return settings.Resource; } }
		public int TotalCount { get { return settings.Count; } }
		public int DoneCount { get; private set; }
		public int CoinCount { get; private set; }
		/// <summary>
		/// A target of zero is achieved from the start.
		/// </summary>
		public bool Achieved { get { return DoneCount >= TotalCount; } }

		/// <summary>
		/// Clamps only from above: with a total of 10 and 8 done, adding 5 gives 10.
		/// </summary>
		public void IncrementCount(int delta)
		{
			DoneCount += delta;
			DoneCount = Math.Min(DoneCount, TotalCount);
		}

		public void IncrementCoinCount(int delta)
		{
			CoinCount += delta;
		}

		[Serializable]
		public struct Settings
		{
			[SerializeField]
			private Resource resource;
			[SerializeField]
			private int count;

			public Settings(Resource resource, int count)
			{
				this.resource = resource;
				this.count = count;
			}

			public Resource Resource { get { return resource; } }
			public int Count { get { return count; } }
		}
	}
}
