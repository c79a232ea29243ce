/*
 * Places decorative birds on the spots of each unlocked farm area and answers their spot and
 * visibility queries. Awake injects dependencies and subscribes to SpotsSet. SpotsController
 * raises that event from its Start, which runs after every Awake, so the handler is ready before
 * the first spot list arrives. For each area the handler takes a few BirdView objects from the
 * pool and wraps each in a Bird that runs its own timing and flights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Discord;
using ValroNex.GameObjectPooling;
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Decorations.Birds
{
	public class BirdsController : BaseMonoBehaviour
    {
        [Dependency("MyFarm")]
        protected FarmControllerAreaHandler areaHandler;
        [Dependency] private Reference<SpotsController> spotsController;
        [Dependency] private GameObjectPool objectPool;
        private Dictionary<string, List<Bird>> birds = new Dictionary<string, List<Bird>>();
        private int minBirdsCount = 1;
	    private int maxBirdsCount = 3;

        void Awake()
        {
            BuildUp();
            spotsController.Value.SpotsSet += SetBirdsOnSpots;
        }

	    void SetBirdsOnSpots()
	    {
            // The table is rebuilt from scratch whenever SpotsSet fires.
            birds = new Dictionary<string, List<Bird>>();
            foreach (var area in spotsController.Value.GetAreas())
	        {
                if(!areaHandler.IsAreaUnlocked(area))
                {
                    continue;
                }

	            // Areas come from GetAreas, so GetAllSpots finds each key here and returns a list.
	            var spots = new List<Spot>(spotsController.Value.GetAllSpots(area));

	            if (spots.Count < minBirdsCount)
	            {
	                continue;
	            }

	            // Int Range excludes its upper bound: with 2 spots this is Range(1, 2), always 1
	            // bird; with 3 or more it is Range(1, 4), giving 1 to 3 birds.
	            var birdsCount = UnityEngine.Random.Range(minBirdsCount, spots.Count < maxBirdsCount ? spots.Count : maxBirdsCount + 1);

	            birds.Add(area, new List<Bird>());

	            for (var i = 0; i < birdsCount; i++)
	            {
	                var birdSpot = spots[UnityEngine.Random.Range(0, spots.Count)];
	                var birdView = objectPool.Get<BirdView>("Bird", transform);
	                birdView.gameObject.layer = gameObject.layer;

	                // The Bird constructor marks this spot taken and starts its first wait on this
	                // controller.
	                var bird = new Bird(ref birdSpot, birdView, this);

	                birds[area].Add(bird);
                    spotsController.Value.SpotsUpdate += bird.OnSpotsUpdate;

	                // Removing the chosen spot keeps two birds from starting on the same one.
	                spots.Remove(birdSpot);
	            }
	        }
	    }

	    public Spot GetRandomFreeSpot(string area)
	    {
            // Returns null when no spot in the area is free, and Bird then retries after a delay.
            var spots = spotsController.Value.GetFreeSpots(area);
	        if (spots.Count > 0)
	        {
	            return spots[UnityEngine.Random.Range(0, spots.Count)];
            }

	        return null;
	    }

	    public Spot GetSpotByType(string area, SpotType type)
        {
            return spotsController.Value.GetSpotByType(area, type);
	    }

	    public bool IsAreaVisible(string area)
	    {
	        return areaHandler.CurrentVisibleFarmArea.Equals(area);
	    }
	}
}
