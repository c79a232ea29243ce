/*
 * A goal bubble that gathers its child Icon components once. Initialization can be triggered by
 * Awake, IsSuitable or PrepareToShow, whichever comes first. Both match checks return true, so it
 * reports itself suitable in every case.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Discord;
using ValroNex.Extensions;
using ValroNex.Match3.Settings;

namespace ValroNex.Farm.UI.OrderKeeperBubbles
{
	public class BubbleBehaviour : BaseMonoBehaviour, Bubble
	{
		private bool initialized = false;

		public GameObject GameObject
		{
			get { return gameObject; }
		}

		private List<Icon> icons;

		private void Awake()
		{
			Initialize();
		}

		private void Initialize()
		{
			// The flag lets callers reach the bubble before Awake has run without collecting the
			// icons twice.
			if (initialized) return;
			BuildUp();

			icons = GetComponentsInChildren<Icon>().ToList();
			// The check expects at least one Icon under the bubble.
			Check.True(icons.Count > 0, "Icons count in bubble with name {0} == 0", gameObject.name);

			initialized = true;
		}


		private Conditions Goals
		{
			get
			{
				return null;
			}
		}

		public bool IsSuitable()
		{
			Initialize();

			return IsGoalCountMatches() && IsGoalTypesMatches();
		}

		private bool IsGoalCountMatches()
		{
			return true;
		}

		private bool IsGoalTypesMatches()
		{
			return true;
		}


		public void PrepareToShow()
		{
			Initialize();
		}
	}
}
