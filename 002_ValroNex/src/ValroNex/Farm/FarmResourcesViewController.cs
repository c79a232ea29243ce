/*
 * Drops reward objects on the farm and collects them again. A spawn call starts a coroutine that
 * takes one pooled view per value and registers each with the terrain. It then drops the views one
 * at a time. When a view lands, it gets a click subscription and, if the overlay is used, a screen
 * tap field. Collecting a view by click, tap field or bulk gather goes through GatherResourceImpl,
 * which unregisters it and removes its click handler. The pick-up callback given to each view
 * raises the value events or routes the animal resource. The shared flag rewardCanBeGathered is
 * set by every spawn call and cleared by GatherResources, so only one bulk gather can start per
 * spawn.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using Discord;
using UnityDI;
using ValroNex.Farm.Terrain;
using ValroNex.Farm.MapObjects;
using System.Collections.Generic;
using ValroNex.UI;
using ValroNex.Triggers;
using ValroNex.Audio;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.Info;
using ValroNex.Wishes;
using ValroNex.Inventories;
using ValroNex.Farm.Settings;
using ValroNex.Farm.Camera;
using ValroNex.GameObjectPooling;
using ValroNex.Farm.UI;

namespace ValroNex.Farm
{
    /// <summary>
    /// Registers the controller for injection with FarmViewResourcesHandler listed as its base
    /// type.
    /// </summary>
    [InjectableSceneObject(BaseTypes = new Type[] { typeof(FarmViewResourcesHandler)})]
    public class FarmResourcesViewController : BaseMonoBehaviour, FarmViewResourcesHandler, FarmViewActivatedBehaviour
    {
        [Dependency]
		protected FarmSettings farmSettings;
        [Dependency]
        protected Reference<EventInterceptionOverlay> eventInterceptionOverlay;
        [Dependency]
        protected Reference<TerrainGrid> terrain;
        [Dependency]
        protected GameObjectPool objectPool;
        [Dependency]
        protected TriggerSystem triggerSystem;
        [Dependency]
        protected AudioManager audioManager;
        [Dependency]
        protected Reference<FarmViewBuildingsHandler> farmViewBuildings;
        [Dependency]
        protected Reference<FarmViewAnimalsHandler> farmViewAnimals;
        [Dependency]
        ResourceInventoryController resourceInventory;
        [Dependency]
        protected Reference<CameraController> cameraController;

		// Every event starts with an empty handler, so it can be raised without a null check; the
		// int is the value of the single chunk that was collected.
		public event Action<int> CoinClicked = (int a) => { };
		public event Action<int> ExpaClicked = (int a) => { };
		public event Action<int> DiamondClicked = (int a) => { };
        // OnGather is set to null after it runs once, so each group of subscribers is notified at
        // most once (see ExecuteOnGather).
        public event Action OnGather = () => { };

        // Set by every spawn call and cleared after the first dropped object plays "coin_drop", so
        // a batch makes one drop sound; a spawn that starts while another batch is still dropping
        // sets it again.
        bool canPlayCoinDropSFX;
        // Lets GatherResources run once after any number of spawn calls; it is cleared only when a
        // bulk gather actually starts.
        bool rewardCanBeGathered;

        public void Activate()
        {
            BuildUp();
        }

        #region Drop objects

		// Drops from the animal's current position and rotation, then forwards to the overload
		// below. That overload takes onPickUp before the optional parameters.
		public void SpawnBonusObjects(AnimalView animal, float radius, CoinView.CoinType coinType, int money,
			float scaleFactor = 1.0f, CoinView.OffsetType offset = CoinView.OffsetType.Small, Action onPickUp = null)
		{
			Vector3 position = animal.transform.position;
			Vector3 rotation = animal.transform.eulerAngles;
			SpawnBonusObjects(position, rotation, radius, coinType, money, onPickUp, scaleFactor, offset);
		}

		public void SpawnBonusObjects(Vector3 position, Vector3 rotation, float radius, CoinView.CoinType coinType,
			int money, Action onPickUp, float scaleFactor = 1.0f, CoinView.OffsetType offset = CoinView.OffsetType.Small,
			int animIndex = 0, float pickUpOffsetX = 0.0f, bool withOverlay = true)
		{
			List<int> chunckedMultiValues = new List<int>();
			int remainingValueToCollect = money;

			// Coin takes the coin cap and every other type takes the XP cap; the switch then
			// overrides this for Expa and Diamonds, so RewardBox keeps the XP cap.
			int maxDropChunk = coinType == CoinView.CoinType.Coin ? farmSettings.maxCoinDropValue : farmSettings.maxXPDropValue;
			switch (coinType)
			{
				case CoinView.CoinType.Coin:
					maxDropChunk = farmSettings.maxCoinDropValue;
					break;
				case CoinView.CoinType.Expa:
					maxDropChunk = farmSettings.maxXPDropValue;
					break;
				case CoinView.CoinType.Diamonds:
					maxDropChunk = farmSettings.maxDiamondDropValue;
					break;
			}

			// Splits the amount into chunks no larger than the cap. For example, money 250 with a
			// cap of 100 gives [100, 100, 50]. Money of zero or less gives no chunks, so nothing
			// drops, but the flag and overlay below are still set.
			while (remainingValueToCollect > 0) 
			{

				int chunckSum = remainingValueToCollect <= maxDropChunk ? remainingValueToCollect : maxDropChunk;
				chunckedMultiValues.Add(chunckSum);
				remainingValueToCollect -= chunckSum;
			}

			canPlayCoinDropSFX = true;
			StartCoroutine (DropSomethingCoinCoroutine (position, rotation, coinType, onPickUp, scaleFactor, offset, animIndex, pickUpOffsetX, withOverlay, chunckedMultiValues.ToArray()));

            rewardCanBeGathered = true;

            // The overlay collects several items; tapping outside the fields hides it and gathers
            // every resource at once.
            if (withOverlay)
            {
                eventInterceptionOverlay.Value.Show(gameObject, () => {
                    eventInterceptionOverlay.Value.Hide();
                    GatherResources();
                }, null, EventInterceptionOverlay.CollectionType.Several);
            }
		}

        // Drops a single animal resource object that carries the whole amount; no chunking is done
        // here.
        public void SpawnResourceObjects(Vector3 position, Vector3 rotation, float radius, Resource resourceType, int money,
			Action onPickUp, float scaleFactor = 1.0f, AnimalResourceView.OffsetType offset = AnimalResourceView.OffsetType.Small,
			int animIndex = 0, float pickUpOffsetX = 0.0f, bool withOverlay = true)
		{
			canPlayCoinDropSFX = true;
			StartCoroutine(DropSomethingResourceCoroutine(position, rotation, resourceType, onPickUp, scaleFactor, offset, animIndex, pickUpOffsetX, withOverlay, new int[] {money}));

            rewardCanBeGathered = true;

            if (withOverlay)
            {
                eventInterceptionOverlay.Value.Show(gameObject, () => {
                    eventInterceptionOverlay.Value.Hide();
                    GatherResources();
                }, null, EventInterceptionOverlay.CollectionType.Several);
            }
		}

		// Every view is taken from the pool and registered before the first wait, so the
		// distance-sorted snapshot below already holds the whole batch.
		IEnumerator DropSomethingCoinCoroutine (Vector3 position, Vector3 rotation, CoinView.CoinType coinType,
			Action onPickUp, float scaleFactor, CoinView.OffsetType offset, int animIndex = 0, float pickUpOffsetX = 0.0f,
			bool withOverlay = true, params int[] values)
		{
			List<CoinView> cvs = new List<CoinView> ();
			foreach (int _ in values) {
				CoinView cv = objectPool.Get<CoinView> ("CoinView");
				terrain.Value.RegisterCoin(cv);
                terrain.Value.RegisterResource(cv);
				cvs.Add (cv);
			}

            // The sort is done once per batch; later tap fields use this membership and order, but
            // each resource's position is read when its fields are built.
            List<ResourceView> sortedCoins = SortedResourcesByDistance(terrain.Value.Resources);

            int pickedUpCoins = 0;

			// Each object waits 0.05 s before falling, so three chunks start at about 0.05, 0.10
			// and 0.15 s.
			for (int i = 0; i != cvs.Count; ++i) {
				yield return new WaitForSeconds (0.05f);
				CoinView cv = cvs [i];
				int value = values [i];

				Action pickUp = () => {
					// This counter is shared by every closure in the batch.
					pickedUpCoins++;

                    // coins_collected fires once, when the batch's last object is picked up.
                    if (pickedUpCoins == cvs.Count)
                    {
                        triggerSystem.NotifyEventHappened(TriggerEvents.coins_collected, 1);
                    }

					// RewardBox gets no screen effect and raises no event, but onPickUp still
					// runs.
					if (coinType != CoinView.CoinType.RewardBox)
					{
						// Using += on a null delegate gives just the added lambda. value is a
						// per-iteration local, so each closure reports its own chunk.
						Action onComplete = null;
						switch(coinType)
						{
                            case CoinView.CoinType.Coin: 
                                onComplete += () => { CoinClicked(value); }; 
                                break;
							case CoinView.CoinType.Expa:
								onComplete += () => { ExpaClicked(value); }; 
								break;
							case CoinView.CoinType.Diamonds:
								onComplete += () => { DiamondClicked(value); }; 
								break;
						}
						SendResourceScreenFx(cv.Position, new Vector2(pickUpOffsetX, 0), coinType, onComplete);
					}

					if (onPickUp != null) {
						onPickUp();
					}
				};
                if (canPlayCoinDropSFX) audioManager.PlaySound("coin_drop");
                canPlayCoinDropSFX = false;

                // The last lambda runs when the fall is done; only from then on can the object be
                // tapped or clicked.
                cv.FallTo (coinType, values [i], position, rotation, pickUp, scaleFactor, offset, animIndex, () => 
                {
                    if (withOverlay)
                    {
                        // set event handling when drop complete
                        var fields = GetResourcesFields(() => {
                            GatherResourceImpl(cv);
                        }, () => {
                            GatherResourceImpl(cv);
                        }, sortedCoins);
                        var field = !fields.ContainsKey(cv) ? null : fields[cv];
                        eventInterceptionOverlay.Value.AddField(field);
                    }

                    ChangeResourceInputSubscription(cv, true);
                });
			}
        }

		// Follows the same drop pattern as the coin coroutine, but with animal resource views. It
		// fires no coins_collected trigger.
		IEnumerator DropSomethingResourceCoroutine (Vector3 position, Vector3 rotation, Resource resourceType,
			Action onPickUp, float scaleFactor, AnimalResourceView.OffsetType offset, int animIndex = 0, float pickUpOffsetX = 0.0f,
			bool withOverlay = true, params int[] values)
		{
			List<AnimalResourceView> rvs = new List<AnimalResourceView> ();
			foreach (int _ in values)
			{
				AnimalResourceView rv = objectPool.Get<AnimalResourceView> ("AnimalResourceView");
				terrain.Value.RegisterResource(rv);
				rvs.Add (rv);
			}

            List<ResourceView> sortedResources = SortedResourcesByDistance(terrain.Value.Resources);

			for (int i = 0; i != rvs.Count; ++i)
			{
				yield return new WaitForSeconds (0.05f);
				AnimalResourceView rv = rvs [i];

				Action pickUp = () =>
				{
					PickUpAnimalResource(rv, resourceType);

                    if (onPickUp != null)
					{
						onPickUp();
					}
				};
				if (canPlayCoinDropSFX) audioManager.PlaySound("coin_drop");
				canPlayCoinDropSFX = false;
					
				rv.FallTo (resourceType, values [i], position, rotation, pickUp, scaleFactor, offset, animIndex, () => 
					{
                        if (withOverlay)
                        {
                            var fields = GetResourcesFields(() => {
                                GatherResourceImpl(rv);
                            }, () => {
                                GatherResourceImpl(rv);
                            }, sortedResources);
                            var field = !fields.ContainsKey(rv) ? null : fields[rv];
                            eventInterceptionOverlay.Value.AddField(field);
                        }

                        ChangeResourceInputSubscription(rv, true);
					});
			}
        }

        // A pooled screen effect starts at the world position plus the screen offset; onComplete
        // is handed to the effect, which raises the value event.
        public void SendResourceScreenFx(Vector3 from, Vector2 screenSpaceOffset, CoinView.CoinType coinType, Action onComplete)
        {
            var coinScreenView = objectPool.Get<CoinScreenView>("coin_screen");
            coinScreenView.Init(coinType, onComplete);
            coinScreenView.MoveFrom(from, screenSpaceOffset);
        }

		void PickUpAnimalResource (AnimalResourceView resourceView, Resource resourceType, float offsetX = 0.0f)
		{
			Vector3 from = resourceView.Position;

			BuildingView feeder = farmViewBuildings.Value.GetBuildingByType(BuildingType.Feeder);
			Vector3 unitOffset = new Vector3(15, 0, 0);
			// Without a feeder, the effect heads to the fixed point (15, 0, 0).
			Vector3 to = feeder != null ? feeder.transform.position : unitOffset;

			// If any animal currently wishes for this resource, the inventory receives an order
			// and no flying effect is shown.
			foreach (AnimalView av in farmViewAnimals.Value.Animals) {
				if (av.Controller.Wish.Resource == resourceType) {
                    resourceInventory.NotifyOrder(resourceType, from);
					return;
				}
			}

            var animalResourceScreenView = objectPool.Get<AnimalResourceScreenView>("AnimalResourceScreen");
            animalResourceScreenView.Init(resourceType);
            animalResourceScreenView.MoveFrom(from, to);
        }

        // Builds one tap rectangle per resource, each with the same click and swipe actions.
        // Without a given list, it sorts the terrain's resources anew.
        Dictionary<ResourceView, OverlayField> GetResourcesFields(Action onClick, Action onSwipe, List<ResourceView> sortedResources = null)
        {
            var fields = new Dictionary<ResourceView, OverlayField>();

            List<ResourceView> availableResources = sortedResources ?? SortedResourcesByDistance(terrain.Value.Resources);
            foreach (var rv in availableResources)
            {
                var worldPos = UnityEngine.Camera.main.WorldToScreenPoint(rv.Position);
                Bounds bounds = rv.GetBounds();
                // The bounds are scaled by 1.7 before projection; for example, a 2-unit box is
                // measured as 3.4 units. The rect is then centred on the resource's canvas point.
                Vector2 bounds2D = CameraUtils.BoundsToScreenSize(new Bounds(bounds.center, bounds.size * 1.7f));
                var rect = new Rect(
                    CameraUtils.GetCanvasPoint(worldPos) - (bounds2D / 2f),
                    bounds2D);
                fields.Add(rv, new OverlayField(rect, onClick, onSwipe));
            }

            return fields;
        }

        // The distance is measured from the camera controller's transform. Dictionary.Add throws
        // on a repeated view, so the list must hold each view only once.
        List<ResourceView> SortedResourcesByDistance(List<ResourceView> resources)
        {
            // given list to sortedResources (ascending by distance)
            Dictionary<ResourceView, float> resourceDistDict = new Dictionary<ResourceView, float>();
            var cameraPos = cameraController.Value.transform.position;
            foreach (var rv in resources)
            {
                resourceDistDict.Add(rv, Vector3.Distance(rv.Position, cameraPos));
            }

            Dictionary<ResourceView, float> sortedResourcesDict = resourceDistDict.OrderBy(pair => pair.Value).ToDictionary(pair => pair.Key, pair => pair.Value);
            return sortedResourcesDict.Keys.ToList();
        }

        #endregion

        #region ResourceCollection

        public void GatherResources()
        {
            if (!rewardCanBeGathered)
            {
                return;
            }

            // With nothing on the terrain, the flag stays set, so a later call can still gather.
            if (terrain.Value.Resources.Count == 0)
            {
                return;
            }
            rewardCanBeGathered = false;
            StartCoroutine(GatherResourcesImpl());
        }

        IEnumerator GatherResourcesImpl()
        {
            // Copied because GatherResourceImpl unregisters views from the terrain list while this
            // loop runs.
            List<ResourceView> resourcesInterrain = new List<ResourceView>(terrain.Value.Resources);
            // The overlay is shown in single-collection mode with no callbacks while the items are
            // taken one by one.
            eventInterceptionOverlay.Value.Show(gameObject, null, null, EventInterceptionOverlay.CollectionType.One);
            foreach (var rv in resourcesInterrain)
            {
                yield return new WaitForSeconds(0.05f);
                GatherResourceImpl(rv);
            }

            // The overlay stays up for one second after the last item.
            yield return new WaitForSeconds(1);
            eventInterceptionOverlay.Value.Hide();
        }

        // The pick animation and sound run on every call. OnGather fires only when the terrain
        // reports that it actually removed the view.
        public void GatherResourceImpl(ResourceView rv)
        {
            if (rv is CoinView)
            {
                GatherCoinImpl(rv as CoinView);
            }

            rv.RunPickAnimation();

            if (terrain.Value.UnregisterResource(rv))
            {
                ExecuteOnGather();
            }

            // Detaches the click handler, so a gathered view no longer calls back here.
            ChangeResourceInputSubscription(rv, false);
            PlayGetRewardSound();
        }

        void GatherCoinImpl(CoinView cv)
        {
            terrain.Value.UnregisterCoin(cv);
        }

        void PlayGetRewardSound()
        {
            float? minSoundTime = audioManager.GetMinSoundTime("farm_get_reward");
            // Plays unless GetMinSoundTime gives a value of 0.1 or less. For example, 0.05
            // suppresses the sound, while 0.2 or null lets it play.
            bool drawSoundCanBePlayed = (minSoundTime == null) || (minSoundTime != null && minSoundTime > 0.1f);
            if (drawSoundCanBePlayed) audioManager.PlaySound("farm_get_reward");
        }

        #endregion

        #region Resource Click Handler

        void ChangeResourceInputSubscription(ResourceView rv, bool value)
        {
            // Views without an input handler are skipped in both directions.
            CoinInputHandler input = rv.Input;
            if(input == null)
            {
                return;
            }
            if(value)
            {
                input.OnClick += OnClickedResourceView;
            } else
            {
                input.OnClick -= OnClickedResourceView;
            }
        }

        // After the clicked view is gathered, every CoinInputHandler within 3 units of the click
        // is asked to CheckClick, so one tap can collect nearby objects.
        void OnClickedResourceView(ResourceView rv, Vector3? worldPosition)
        {
            GatherResourceImpl(rv);

            if(worldPosition == null)
            {
                return;
            }
            Collider[] colliders = Physics.OverlapSphere((Vector3)worldPosition, 3f);
            foreach (var collider in colliders)
            {
                CoinInputHandler inputHandler = collider.GetComponent<CoinInputHandler>();
                // Unity's bool conversion is false for a missing or destroyed component.
                if (inputHandler)
                {
                    inputHandler.CheckClick();
                }
            }
        }

        #endregion

        void ExecuteOnGather()
        {
            if(OnGather != null)
            {
                OnGather();
                // Clearing the event after invoking it drops all subscribers; later += calls on
                // the null event start a new list.
                OnGather = null;
            }
        }
    }
}
