/*
 * Keeps the event's resource counts in a saved dictionary of their own, and a resource with no
 * entry counts as zero. AddResource adds to the count and saves. RemoveResource subtracts and
 * saves only when the player has enough; otherwise it returns false and changes nothing.
 */
using System;
using System.Collections.Generic;
using Discord;
using ValroNex.Wishes;

namespace ValroNex.Events.SnowAdventure
{
    public class SnowAdventureResourcesState
    {
        public Dictionary<Resource, int> resources = new Dictionary<Resource, int>();
    }

    /// <summary>The resources gathered in the snow adventure, kept apart from the barn; saved as "snowAdventureResources".</summary>
    [InjectableObject(InjectableScope.Global, new Type[] { typeof(EventResourceController) }, SnowAdventureProgress.SceneName)]
    public class SnowAdventureResources : DataController<SnowAdventureResourcesState>, EventResourceController
    {
        protected override string componentName
        {
            get { return "snowAdventureResources"; }
        }

        protected override SnowAdventureResourcesState CreateDefaultState()
        {
            return new SnowAdventureResourcesState();
        }

        protected override void Init()
        {
        }

        private int Count(Resource res)
        {
            int value;
            return Data.resources.TryGetValue(res, out value) ? value : 0;
        }

        public void AddResource(Resource res, int value)
        {
            // The first add for a resource creates its entry, and each add is saved at once.
            Data.resources[res] = Count(res) + value;
            Save();
        }

        public bool RemoveResource(Resource res, int value)
        {
            // For example, holding 3 and removing 5 returns false and leaves 3. Removing exactly 3
            // keeps the entry at 0 instead of deleting it.
            if (Count(res) < value)
            {
                return false;
            }
            Data.resources[res] = Count(res) - value;
            Save();
            return true;
        }
    }
}
