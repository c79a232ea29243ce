using System;
using System.Collections.Generic;
using System.Linq;
using Discord;
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm.Aggregator
{
    /// <summary>The task list: the cards of each mode (farm tasks, daily quests, daily bonus) the settings name.</summary>
    [InjectableObject(InjectableScope.Scene)]
    public class AggregatorController : IDependent
    {
        /// <summary>One mode of the task list and its cards.</summary>
        public abstract class ModeInfo
        {
            public abstract bool HasNotifications { get; }
            public abstract IEnumerable<Card> Cards { get; }
        }

        /// <summary>One task: its text, progress, and the action that shows it.</summary>
        public class Card
        {
            public Sprite Icon;
            public Sprite MiniIcon;
            public string Mode;
            public string MessageObjective;
            public string MessageComplete;
            public bool Available;
            public bool IsComplete;
            public bool IsEnoughResources;
            public int? ItemsReady;
            public int? ItemsTotal;
            public Action<Action> Show;

            public event Action<Card> UpdateContent = delegate { };
        }

        [Dependency] protected AggregatorSettings settings;

        private ModeInfo[] modes = new ModeInfo[0];

        public void OnInjected()
        {
            modes = settings.GetAggregatorModes().Where(m => m != null).ToArray();
            foreach (var mode in modes)
            {
                Core.BuildUp(mode);
            }
        }

        public IEnumerable<IEnumerable<Card>> Cards
        {
            get { return modes.Select(m => m.Cards.ToList()).Where(c => c.Count > 0).ToList(); }
        }
    }
}
