/*
 * Collects every Spot in the scene into a table keyed by area and then by SpotType, and serves
 * lookups on it to the bird code. Start hooks the building upgrade event, fills the table and
 * raises SpotsSet. An upgrade in one area rescans the scene for that area's spots, replaces their
 * table entries and rebuilds their beziers. It then raises SpotsUpdate with the area name so birds
 * can move onto the new objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Discord;

namespace ValroNex.Farm.MapObjects.Decorations.Birds
{
	[InjectableSceneObject]
	public class SpotsController : BaseMonoBehaviour
    {
        /// <summary>
        /// Both events start with an empty handler, so raising them with no subscribers does not
        /// throw.
        /// </summary>
        public event Action SpotsSet = () => { };
        public event Action<string> SpotsUpdate = (a) => { };

        private Dictionary<string, Dictionary<SpotType, Spot>> spots = new Dictionary<string, Dictionary<SpotType, Spot>>();

        [UnityDI.Dependency("MyFarm")]
        protected FarmControllerBuildingHandler buildingHandler;

        void Awake()
        {
            BuildUp();
        }

        void Start()
        {
            buildingHandler.BuildingUpgrade += OnUpgrateBuilding;
            SetSpots();
        }

        private void SetSpots()
        {
            var objects = FindObjectsOfType(typeof(Spot));
            foreach (var obj in objects)
            {
                var spotView = (Spot)obj;
                if (!this.spots.ContainsKey(spotView.Area))
                {
                    this.spots.Add(spotView.Area, new Dictionary<SpotType, Spot>());
                }

                // Only the first spot found for an area and type pair is kept, and later spots
                // with the same pair are skipped.
                if (!this.spots[spotView.Area].ContainsKey(spotView.Type))
                {
                    this.spots[spotView.Area][spotView.Type] = spotView;
                }
            }

            this.SpotsSet();
        }

        private void OnUpgrateBuilding(string area)
        {
            if (spots == null)
            {
                SetSpots();
                return;
            }

            var objects = FindObjectsOfType(typeof(Spot));
            foreach (var obj in objects)
            {
                var spotView = (Spot)obj;

                if (spotView.Area != area)
                {
                    continue;
                }

                if (!this.spots.ContainsKey(spotView.Area))
                {
                    this.spots.Add(spotView.Area, new Dictionary<SpotType, Spot>());
                }

                // Here the indexer overwrites, so the spot found last for a type replaces the old
                // entry, and SetBeziers re-reads that spot's child paths.
                this.spots[spotView.Area][spotView.Type] = spotView;
                spotView.SetBeziers();
            }

            SpotsUpdate(area);
        }

        public List<string> GetAreas()
        {
            return spots.Keys.ToList();
        }

        public List<Spot> GetAllSpots(string area)
        {
            if (spots.ContainsKey(area))
            {
                return spots[area].Values.ToList();
            }


            // An unknown area is logged and yields null, so callers must check the result.
            Log.Format("Spots doesn't contains key {0}", area);
            return null;
        }

        public List<Spot> GetFreeSpots(string area)
        {
            if (!spots.ContainsKey(area))
            {
                Log.Format("Spots doesn't contains key {0}", area);
                return null;
            }

            // Filters on the runtime IsFree flag, so the result reflects the reservations Bird
            // makes before and after each flight.
            return spots[area].Where(spot => spot.Value.IsFree).Select(spot => spot.Value).ToList();
        }

        public Spot GetSpotByType(string area, SpotType type)
        {
            if (!spots.ContainsKey(area))
            {
                Log.Format("Spots doesn't contains key {0}", area);
                return null;
            }

            if (spots[area].ContainsKey(type))
            {
                return spots[area][type];
            }

            return null;
        }
    }
}
