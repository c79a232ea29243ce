/*
 * Holds the player's resource counts on top of the generic inventory. It adds per-resource change
 * callbacks, click-order listeners keyed by resource, and add and spend helpers that go through
 * the indexer, so each change is clamped, logged, saved and reported. The indexer override calls
 * the base setter first and then fires the resource's callback with the stored value. New saves
 * start with configured horseshoe and toolbox counts, and the controller subscribes to migration
 * events once injected.
 */
using ValroNex.Farm.Settings;
using ValroNex.Wishes;
using System.Collections.Generic;
using Discord;
using System;
using ValroNex.Common;
using ValroNex.Farm.Barn;
using ValroNex.Extensions;
using System.Linq;
using UnityEngine;
using UnityDI;
using Opencoding.CommandHandlerSystem;

namespace ValroNex.Inventories
{
    [InjectableObject]
    public class ResourceInventoryController : InventoryController<Resource>, ResourcesByType<Resource>, OrderTable<Resource>
    {
        [Dependency]
        private FarmSettings farmSettings;
        [Dependency]
        protected MigrationEvents MigrationEvents;

        /// <summary>
        /// Init fills this with a no-op for every Resource value, so the indexer setter finds an
        /// entry for each resource.
        /// </summary>
        public readonly Dictionary<Resource, Action<int>> ResourceChanged = new Dictionary<Resource, Action<int>>();

        /// <summary>
        /// Registers this instance's [CommandHandler] methods with the command handler system,
        /// making them callable as commands.
        /// </summary>
        public ResourceInventoryController()
        {
            CommandHandlers.RegisterCommandHandlers(this);
        }

        protected override void Init()
        {
            foreach (var item in Enum.GetValues(typeof(Resource)))
            {
                ResourceChanged.Add((Resource)item, _ => { });
            }
        }

        protected override string componentName
        {
            get
            {
                return "resourceInventory";
            }
        }

        protected override InventoryState<Resource> CreateDefaultState()
        {
            InventoryState<Resource> res = new InventoryState<Resource>();
            res.items.Add(Resource.Horseshoe, farmSettings.startHorseshoeCount);
            res.items.Add(Resource.Toolbox, farmSettings.startToolboxCount);

            return res;
        }

        /// <summary>
        /// Holds multicast delegates per resource. Removing the last handler leaves the key with a
        /// null delegate, which NotifyOrder tolerates.
        /// </summary>
        private readonly Dictionary<Resource, Action<UnityEngine.Vector3>> orders = new Dictionary<Resource, Action<UnityEngine.Vector3>>();

        public void AddOrder(Resource order, Action<UnityEngine.Vector3> action)
        {
            if (orders.ContainsKey(order))
                orders[order] += action;
            else
                orders.Add(order, action);
        }

        public void RemoveOrder(Resource order, Action<UnityEngine.Vector3> action)
        {
            if (orders.ContainsKey(order))
                orders[order] -= action;
            else
                Log.Error("Can't remove order from unexisting entry {0}", order);
        }

        /// <summary>
        /// Does nothing if no handler is registered for the resource.
        /// </summary>
        public void NotifyOrder(Resource order, UnityEngine.Vector3 worldPosition)
        {
            Action<UnityEngine.Vector3> action;
            orders.TryGetValue(order, out action);
            if (action != null)
                action(worldPosition);
        }

        #region resources management

        /// <summary>
        /// Adds the same amount to every resource through the indexer, so negative values clamp at
        /// zero and each change is logged and saved.
        /// </summary>
        [CommandHandler]
        private void AddAllResources(int value)
        {
            var resources = (Resource[])Enum.GetValues(typeof(Resource));
            foreach (var resource in resources)
                this[resource] += value;
        }

        [CommandHandler]
        public void DoBarnRevision()
        {
            Log.Info("There is many resources in barn: {0}", GetAll());
        }

        /// <summary>
        /// Skips zero counts and sorts the rest into the extra or simple list using
        /// Tools.IsExtraResource. The lists are appended to, not cleared.
        /// </summary>
        public void GetResources(ref List<ResourceItem> simple, ref List<ResourceItem> extra)
        {
            var resources = GetAll();
            foreach (var pair in resources)
            {
                if (pair.Value == 0)
                    continue;

                var destList = Tools.IsExtraResource(pair.Key) ? extra : simple;
                destList.Add(new InventoryResource(pair.Key, pair.Value));
            }
        }

        public override int this[Resource resource]
        {
            get
            {
                return base[resource];
            }
            set
            {
                // Reads the stored value back after the base setter, so adding -5 to 3 gives its
                // callback 0, not -2.
                base[resource] = value;
                ResourceChanged.GetValueOrDefault(resource, null).TryInvoke(base[resource]);
            }
        }

        [CommandHandler]
        public void Add(Resource resource, int amount)
        {
            this[resource] = this[resource] + amount;
        }

        /// <summary>
        /// Leaves the count unchanged and returns false when it is below the amount. For example,
        /// with 3 a request of 5 fails, while with 5 it succeeds and leaves 0.
        /// </summary>
        public bool Spend(Resource resource, int amount)
        {
            if (this[resource] < amount)
                return false;

            this[resource] = this[resource] - amount;
            return true;
        }

        public int HorseShoes
        {
            get
            {
                return this[Resource.Horseshoe];
            }
            private set
            {
                this[Resource.Horseshoe] = value;
            }
        }

        /// <summary>
        /// Applies the same check as Spend to horseshoes, going through the indexer.
        /// </summary>
        public bool SpendHorseShoes(int amount)
        {
            if (HorseShoes < amount)
                return false;
            HorseShoes -= amount;
            return true;
        }

        #endregion

        #region Migration

        /// <summary>
        /// Calls the base first, then subscribes to the migration start event.
        /// </summary>
        public override void OnInjected()
        {
            base.OnInjected();
            MigrationEvents.onMigrationBeforeStart += OnMigrationBeforeStart;
        }

        private void Migration_1_0_2_BeforeStart()
        {
            Reset();
        }

        private void Migration_1_1_0_BeforeStart()
        {
            Reset();
        }

        #endregion

        /// <summary>
        /// Read-only pair of a resource and its count, returned by GetResources.
        /// </summary>
        private class InventoryResource : ResourceItem
        {
            public InventoryResource(Resource resource, int count)
            {
                Count = count;
                Resource = resource;
            }

            public Resource Resource
            {
                get;
                private set;
            }

            public int Count
            {
                get;
                private set;
            }
        }
    }
}
