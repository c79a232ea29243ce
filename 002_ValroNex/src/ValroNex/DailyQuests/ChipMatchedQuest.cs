/*
 * Counts ChipMatched events whose parameter names the quest's resource. A new quest picks one of
 * six chip resources at random, while the three-argument constructor restores a saved resource and
 * its progress.
 */
using System;
using ValroNex.Wishes;

namespace ValroNex.DailyQuests
{
    /// <summary>Match chips of one resource in match-3 levels.</summary>
    public class ChipMatchedQuest : SagaDependentQuest
    {
        /// <summary>
        /// The resources a new quest can pick. Random.Range with int bounds excludes the upper
        /// bound, so each of the six can be chosen.
        /// </summary>
        private static readonly Resource[] Resources = { Resource.Apple, Resource.Chamomile, Resource.Drop, Resource.Carrot, Resource.Blueberry, Resource.Pea };

        public ChipMatchedQuest(DailyQuestSettings.Item parameters)
            : this(parameters, 0, Resources[UnityEngine.Random.Range(0, Resources.Length)])
        {
        }

        public ChipMatchedQuest(DailyQuestSettings.Item parameters, int ready, Resource resource) : base(parameters, ready)
        {
            ResourceType = resource;
        }

        public Resource ResourceType { get; private set; }

        protected override DailyQuestEvent EventType
        {
            get { return DailyQuestEvent.ChipMatched; }
        }

        /// <summary>The event names the matched chip's type, which carries the resource's name.</summary>
        protected override bool Counts(object parameter)
        {
            // Compares names ignoring case, so "apple" counts for Resource.Apple. A null parameter
            // never counts.
            return parameter != null && string.Equals(parameter.ToString(), ResourceType.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
