/*
 * Keeps a per-key item count in a saved data state and exposes it through an indexer. The indexer
 * treats missing keys as zero, clamps negative writes to zero, and logs each write as an economy
 * event before it saves and raises OnChanged.
 */
using System;
using System.Collections.Generic;
using Discord;
using ValroNex.Common;
using UnityDI;

namespace ValroNex.Inventories
{
    public class InventoryState<K>
    {
        public Dictionary<K, int> items = new Dictionary<K, int>();
    }

    public abstract class InventoryController<K> : DataController<InventoryState<K>>, Inventory<K>
    {
        [Dependency]
        protected Kontagent kontagent;
        public event Action<K, int, int> OnChanged;

        /// <summary>
        /// Gets a list of all elements in inventory (including empty)
        /// </summary>
        /// <returns></returns>
        public Dictionary<K, int> GetAll()
        {
            // Returns a copy, so callers can read or edit it without touching the stored counts.
            return new Dictionary<K, int>(Data.items);
        }

        public virtual int this[K key]
        {
            get
            {
                int count = 0;
                Data.items.TryGetValue(key, out count);

                return count;
            }
            // Logs "spend" with the drop when the count falls, otherwise "collect" with the rise.
            // For example, 5 set to 3 logs spend 2, 5 set to 8 logs collect 3, and a new key set
            // to 4 logs collect 4 with an old count of 0.
            set
            {
                int curCount = 0;
                var hasItem = Data.items.TryGetValue(key, out curCount);
                value = Math.Max(0, value);

                var handleEventName = "collect";
                var handleEventValue = value;

                if (hasItem)
                {
                    Data.items[key] = value;

                    if (curCount > value)
                        handleEventName = "spend";

                    handleEventValue = Math.Abs((curCount) - value);
                }
                else
                    Data.items.Add(key, value);

                kontagent.LogEvent("economy", "soft", "farm", handleEventName, 1,
                    new ItemInfo(key.ToString(), handleEventValue, false));

                NotifyStateChanged(key, curCount, value);
            }
        }

        /// <summary>
        /// Save runs before listeners are invoked, and listeners receive the old count and the
        /// clamped new count.
        /// </summary>
        private void NotifyStateChanged(K key, int oldCount, int newCount)
        {
            Save();
            if (OnChanged != null) {
                OnChanged.Invoke(key, oldCount, newCount);
            }
        }

        protected override InventoryState<K> CreateDefaultState()
        {
            return new InventoryState<K>();
        }
    }
}
