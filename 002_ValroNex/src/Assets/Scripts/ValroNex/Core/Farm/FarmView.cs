/*
 * Keeps the farm scene's animal and building views in step with the farm's controllers, and turns
 * the player's taps on animals, buildings and ground into selection, zoom, dialogs or movement.
 * Start builds the views, rescans the pathfinding graph, subscribes to the farm's state changes,
 * activates the zoom, resources and panel helpers, then marks the farm loaded and starts the event
 * queue. Each later state change runs the same building and animal sync again. The selection, the
 * list of hidden objects and the queued events live here and are shared through the handler
 * interfaces the class implements. Queued events wait until loading has finished and then run one
 * coroutine at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Discord;
using ValroNex.Farm.Info;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.Settings;
using ValroNex.Farm.Terrain;
using ValroNex.Wishes;
using UnityDI;
using UnityEngine;
using Point = ValroNex.Match3.Point;

namespace ValroNex.Farm
{
    public enum FarmMode
    {
        Default,
        Zoom
    }

    /// <summary>
    /// Root of the farm scene: builds a view for each animal and building of the farm, keeps the
    /// selection, the indicators and what is hidden, and plays the farm's queue of events.
    /// </summary>
    [InjectableSceneObject(BaseTypes = new Type[]
    {
        typeof(FarmView), typeof(FarmViewAnimalsHandler), typeof(FarmViewAnimalsInfo), typeof(FarmViewBuildingsHandler),
        typeof(FarmViewIndicatorsHandler), typeof(FarmViewMiscHandler), typeof(FarmVisibilityHandler), typeof(FarmViewEventQueue)
    })]
    public class FarmView : BaseMonoBehaviour, FarmViewAnimalsHandler, FarmViewBuildingsHandler, FarmViewIndicatorsHandler,
        FarmViewMiscHandler, FarmVisibilityHandler, FarmViewEventQueue
    {
        // Handlers registered under the "MyFarm" key; everything this view shows is derived from
        // their state.
        [Dependency("MyFarm")] protected FarmControllerAnimalHandler animalHandler;
        [Dependency("MyFarm")] protected FarmControllerBuildingHandler buildingHandler;
        [Dependency("MyFarm")] protected FarmControllerAreaHandler areaHandler;
        [Dependency("MyFarm")] protected FarmControllerBlockerHandler blockerHandler;
        [Dependency("MyFarm")] protected FarmControllerStateHandler stateHandler;
        [Dependency("MyFarm")] protected UpgradeBuildingHandler upgradeHandler;
        [Dependency] protected FarmSettings farmSettings;
        [Dependency] protected FarmBuildingSettings buildingSettings;
        [Dependency] protected WishController wishController;
        [Dependency] protected Reference<TerrainGrid> terrain;
        [Dependency] protected Reference<TerrainInputHandler> terrainInput;
        [Dependency] protected Reference<FarmZoomHandler> farmZoom;
        [Dependency] protected Reference<FarmViewResourcesHandler> farmResources;
        [Dependency] protected Reference<ValroNex.Farm.UI.FarmPanel> farmPanel;
        [Dependency] protected ValroNex.UI.UiManager uiManager;
        [Dependency] protected Reference<ValroNex.Farm.Camera.CameraController> cameraController;
        [Dependency] protected ValroNex.Triggers.TriggerSystem triggerSystem;

        [SerializeField] private GameObject animalPrefab;
        [SerializeField] private Transform animalsContainer;
        [SerializeField] private Transform buildingsContainer;
        [SerializeField] private GameObject[] decorations = new GameObject[0];
        [SerializeField] private GameObject[] terrainObjects = new GameObject[0];

        // Views mirror the controllers one to one; the sync methods add and remove entries here
        // and never reorder them.
        private readonly List<AnimalView> animals = new List<AnimalView>();
        private readonly List<BuildingView> buildings = new List<BuildingView>();
        // Only objects that Hide itself switched off, so ShowHiddenGameObjects restores just
        // those.
        private readonly List<GameObject> hiddenObjects = new List<GameObject>();
        private readonly List<FarmViewEvent> events = new List<FarmViewEvent>();
        private readonly AnimalTagHandler tagHandler = new AnimalTagHandler();
        private AnimalView selectedAnimal;
        // True while PerformEvents is looping; StartQueue checks it so that at most one queue
        // coroutine runs.
        private bool queueRunning;

        // Each event starts with an empty handler, so it can be raised without a null check even
        // when nobody subscribed.
        public event Action Loaded = delegate { };
        public event Action AnimalAdded = delegate { };
        public event Action OnUpdateShopIndicator = delegate { };
        public event Action BuildingUpgraded = delegate { };
        public event Action BuildingUnlocked = delegate { };
        public event Action UpdatedAnimalSelection = delegate { };
        public event Action MeetedAnimalWish = delegate { };

        public bool IsLoaded { get; private set; }
        public bool isBuildingUpgradeState { get; set; }
        public bool isAreaUpgradeState { get; set; }

        public bool AnimalBubblesEnabled { get; private set; }
        public bool AnimalPopupsEnabled { get; private set; }
        public bool AnimalReadyIndicatorEnabled { get; private set; }
        public bool ShopNotificationVisible { get; private set; }

        // Zoom if any animal is zoomed or any building is selected; otherwise Default.
        public FarmMode CurrentMode
        {
            get { return animals.Any(a => a.IsZoomed) || SelectedBuilding != null ? FarmMode.Zoom : FarmMode.Default; }
        }

        public List<AnimalView> Animals { get { return animals; } }
        public List<BuildingView> Buildings { get { return buildings; } }

        private void Start()
        {
            // The order matters: buildings exist before the graph rescan, and animals are placed
            // on the grid only after it.
            BuildUp();
            tagHandler.Init();
            AnimalBubblesEnabled = true;
            AnimalPopupsEnabled = true;
            AnimalReadyIndicatorEnabled = true;
            // Runs while IsLoaded is still false, so the first SyncAnimals call makes no buy zoom
            // for the animals the farm starts with.
            SyncBuildings();
            RescanGraph();
            SyncAnimals();
            stateHandler.StateModified += OnFarmModified;
            areaHandler.OnAreaUnlockedReward += OnAreaUnlocked;
            terrainInput.Value.TerrainClicked += OnTerrainClicked;
            var terrainController = GetComponentInChildren<TerrainController>();
            if (terrainController != null)
            {
                terrainController.Activate();
                terrainController.UpdateGraphUpdates();
            }
            if (farmZoom.Value != null)
            {
                farmZoom.Value.Activate();
            }
            if (farmResources.Value != null)
            {
                farmResources.Value.Activate();
            }
            if (farmPanel.Value != null)
            {
                farmPanel.Value.Init();
            }
            CheckUpgradeBuildings();
            // IsLoaded must be set before StartQueue, which does nothing until then; events added
            // before Start have been waiting in the list.
            IsLoaded = true;
            Loaded();
            StartQueue();
        }

        private void OnDestroy()
        {
            if (stateHandler != null)
            {
                stateHandler.StateModified -= OnFarmModified;
                areaHandler.OnAreaUnlockedReward -= OnAreaUnlocked;
            }
        }

        // Compares the building count before and after the sync. For example, going from 10 to 9
        // rescans the graph and raises BuildingUnlocked, while going from 10 to 11 only rescans.
        private void OnFarmModified()
        {
            int buildingCount = buildings.Count;
            SyncBuildings();
            if (buildings.Count != buildingCount)
            {
                RescanGraph();
            }
            if (buildings.Count < buildingCount)
            {
                BuildingUnlocked();
            }
            SyncAnimals();
            CheckUpgradeBuildings();
        }

        #region Views

        /// <summary>Makes a view for each animal of the farm that has none and drops the views of animals gone.</summary>
        private void SyncAnimals()
        {
            var controllers = animalHandler.AllAnimals.ToList();
            // Controllers are matched with Equals; a view whose controller is no longer listed is
            // destroyed first.
            foreach (var view in animals.Where(v => !controllers.Any(c => c.Equals(v.Controller))).ToList())
            {
                RemoveAnimalView(view);
            }
            AnimalView added = null;
            foreach (var controller in controllers)
            {
                if (animals.Any(v => controller.Equals(v.Controller)))
                {
                    continue;
                }
                var view = CreateAnimalView(controller);
                animals.Add(view);
                // Only the last view created in this pass is kept, so when several animals arrive
                // together only that one gets the buy zoom.
                added = view;
            }
            if (added != null)
            {
                // Every animal's wish is handed to the wish controller again, but only when at
                // least one view was added.
                wishController.SetAllAnimalsWishes(animals.Select(a => a.Controller.Wish).ToList());
                AnimalAdded();
                if (IsLoaded)
                {
                    farmZoom.Value.PerformBuyZoom(added, null);
                }
            }
            // Set on every call, also when nothing changed.
            triggerSystem.SetIntParameter(ValroNex.Triggers.TriggerIntParameters.farm_animals_count, animals.Count);
        }

        private AnimalView CreateAnimalView(AnimalController controller)
        {
            var go = animalPrefab != null ? Instantiate(animalPrefab) : new GameObject();
            go.transform.SetParent(animalsContainer != null ? animalsContainer : transform, false);
            var view = go.GetComponent<AnimalView>() ?? go.AddComponent<AnimalView>();
            // The pathfinding tag is taken before the view is placed; RemoveAnimalView gives it
            // back.
            view.AstarTag = tagHandler.GetFreeAnimalTag(view);
            var area = GetArea(GetEnableToWalkArea());
            // A random cell inside the walkable area's bounds; with no area, the grid's centre
            // cell, e.g. a 20 by 16 grid gives (10, 8).
            var start = area != null
                ? new Point(area.Bounds.x + UnityEngine.Random.Range(0, area.Bounds.width), area.Bounds.y + UnityEngine.Random.Range(0, area.Bounds.height))
                : new Point(terrain.Value.AnimalCellCountX / 2, terrain.Value.AnimalCellCountY / 2);
            // The grid snaps the view to a world position, which becomes the object's position
            // before the view is activated.
            go.transform.position = terrain.Value.SetAnimalToGrid(start, view);
            view.Activate(controller, this);
            view.Clicked += OnAnimalClicked;
            view.WishMeeted += a => MeetedAnimalWish();
            return view;
        }

        private void RemoveAnimalView(AnimalView view)
        {
            // The field is cleared directly, so the SelectedAnimal setter's deselect, wish update
            // and UpdatedAnimalSelection event do not run here.
            animals.Remove(view);
            if (selectedAnimal == view)
            {
                selectedAnimal = null;
            }
            tagHandler.FreeAnimalTag(view);
            view.Deactivate();
            Destroy(view.gameObject);
        }

        private void SyncBuildings()
        {
            var controllers = buildingHandler.Buildings.ToList();
            // Building views are matched to controllers by Contains and ==, not by building type.
            foreach (var view in buildings.Where(v => !controllers.Contains(v.Controller)).ToList())
            {
                buildings.Remove(view);
                view.Deactivate();
                Destroy(view.gameObject);
            }
            foreach (var controller in controllers)
            {
                if (buildings.Any(v => v.Controller == controller))
                {
                    continue;
                }
                // The prefab is looked up by the building's type; with none, an empty object gets
                // a plain BuildingView. The graph rescan is left to the caller.
                var prefab = buildingSettings.GetBuildingData(controller.Info.Type).Prefab;
                var go = prefab != null ? Instantiate(prefab) : new GameObject();
                go.name = controller.Info.Type.ToString();
                go.transform.SetParent(buildingsContainer != null ? buildingsContainer : transform, false);
                var view = go.GetComponent<BuildingView>() ?? go.AddComponent<BuildingView>();
                buildings.Add(view);
                view.Activate(controller);
                view.Clicked += OnBuildingClicked;
            }
        }

        private void RescanGraph()
        {
            // Scans only when an A* pathfinding instance is active.
            if (AstarPath.active != null)
            {
                ValroNex.Farm.Pathfinding.AstarPathAdapter.Scan();
            }
        }

        /// <summary>The cleared blocker plays its unlock and goes; its area opens.</summary>
        private void OnAreaUnlocked(string areaName, BuildingType blockerId)
        {
            var blocker = GetBuildingByType(blockerId) as BuildingBlockerView;
            if (blocker == null)
            {
                return;
            }
            // Dropped from the list at once, so GetBuildingByType and the other list searches stop
            // finding the blocker while its unlock plays. isAreaUpgradeState stays true until the
            // callback runs.
            buildings.Remove(blocker);
            isAreaUpgradeState = true;
            blocker.Unlock(() =>
            {
                isAreaUpgradeState = false;
                blocker.Deactivate();
                Destroy(blocker.gameObject);
                // The rescan comes after the blocker's object is destroyed, in the same callback.
                RescanGraph();
                BuildingUnlocked();
                cameraController.Value.UnlockCamera();
                triggerSystem.NotifyEventHappened(ValroNex.Triggers.TriggerEvents.blocker_cleared, 1);
            });
        }

        private void OnAnimalClicked(AnimalView animal)
        {
            SelectedAnimal = animal;
            var wish = animal.Controller.Wish;
            // The wish is passed only when it is ready to fulfil; otherwise ZoomAnimal gets null.
            // The cast also gives null if the wish is not a WishInteractor.
            farmZoom.Value.ZoomAnimal(animal, wish != null && wish.ReadyToFulfill ? wish as WishInteractor : null);
        }

        private void OnBuildingClicked(BuildingView building)
        {
            // Blockers open the clearing dialog, with their type as its data, instead of running
            // their click action.
            if (blockerHandler.IsBlocker(building.Info.Type))
            {
                uiManager.ShowDialogWindow("ClearBlockerWindow", new ValroNex.UI.WindowOptions { Data = building.Info.Type });
                return;
            }
            building.PlayClickAction();
        }

        /// <summary>A tap on the ground sends the selected animal running there.</summary>
        private void OnTerrainClicked(Vector3 point)
        {
            // Ignored when nothing is selected or the selected animal is zoomed.
            if (selectedAnimal == null || selectedAnimal.IsZoomed)
            {
                return;
            }
            var cell = terrain.Value.WorldToAnimalGrid(point);
            var area = GetArea(cell);
            // A cell outside every area, or inside a locked one, only reports clicked_out_terrain;
            // the animal stays put.
            if (area == null || !areaHandler.IsAreaUnlocked(area.Name))
            {
                triggerSystem.NotifyEventHappened(ValroNex.Triggers.TriggerEvents.clicked_out_terrain, 1);
                return;
            }
            triggerSystem.NotifyEventHappened(ValroNex.Triggers.TriggerEvents.clicked_on_terrain, 1);
            selectedAnimal.MoveTo(point, true);
        }

        #endregion

        #region Areas

        /// <summary>The innermost farm area holding the cell of the animal grid, or null.</summary>
        public FarmArea GetArea(Point cell)
        {
            // With overlapping areas, the one listed last in farmAreas wins.
            return farmSettings.farmAreas.LastOrDefault(a => a.Bounds.Contains(cell));
        }

        public FarmArea GetArea(string areaName)
        {
            // First area with that exact name, or null.
            return farmSettings.farmAreas.Find(a => a.Name == areaName);
        }

        public string GetEnableToWalkArea()
        {
            // The currently visible area's name, falling back to the last unlocked area when there
            // is none.
            return areaHandler.CurrentVisibleFarmArea ?? areaHandler.LastUnlockedFarmArea;
        }

        #endregion

        #region FarmViewAnimalsHandler

        public AnimalView SelectedAnimal
        {
            get { return selectedAnimal; }
            set
            {
                // Setting the same animal again changes nothing and raises no event.
                if (selectedAnimal == value)
                {
                    return;
                }
                if (selectedAnimal != null)
                {
                    selectedAnimal.Select(false);
                }
                selectedAnimal = value;
                if (selectedAnimal != null)
                {
                    selectedAnimal.Select(true);
                }
                // the selected animal's wish is the goal of the next match-3 level
                wishController.SetSelectedAnimalWish(value != null ? value.Info.Type : AnimalType.None, value != null ? value.Controller.Wish : null);
                UpdatedAnimalSelection();
            }
        }

        public List<AnimalView> GetAvailableToMovingAnimals()
        {
            // An animal qualifies only if it is not locked, zoomed, sleeping or interacting, is
            // static, and is not interacting with the terrain.
            return animals.Where(a => !a.Locked && !a.IsZoomed && !a.Sleeping && !a.IsInteracting && a.IsStatic
                && !terrain.Value.IsInteracting(a)).ToList();
        }

        public AnimalView GetAnimalByType(AnimalType type)
        {
            return animals.Find(a => a.Info.Type == type);
        }

        public List<AnimalView> FindAnimals(Predicate<AnimalView> predicate)
        {
            return animals.FindAll(predicate);
        }

        public AnimalView FindAnimal(Predicate<AnimalView> predicate)
        {
            return animals.Find(predicate);
        }

        public void SelectAnimalWithWish()
        {
            // If no animal has a ready wish, the current selection is kept.
            var animal = GetNearestAnimalWithWish();
            if (animal != null)
            {
                SelectedAnimal = animal;
            }
        }

        /// <summary>The animal with a wish ready to fulfil nearest to the selected one (or to the farm's centre).</summary>
        public AnimalView GetNearestAnimalWithWish()
        {
            // Distances are measured from the selected animal, or from this object when nothing is
            // selected; the selected animal itself is never a candidate.
            var from = selectedAnimal != null ? selectedAnimal.transform.position : transform.position;
            return animals.Where(a => a != selectedAnimal && a.HasWish && a.Controller.Wish.ReadyToFulfill)
                .OrderBy(a => Vector3.Distance(a.transform.position, from))
                .FirstOrDefault();
        }

        public bool HasAnimalsWithWish(List<AnimalView> excluding)
        {
            // excluding must not be null, since Contains is called on it for each animal.
            return animals.Any(a => !excluding.Contains(a) && a.HasWish && a.Controller.Wish.ReadyToFulfill);
        }

        public void RepathAnimals()
        {
            // Only animals that have started moving get a new path.
            foreach (var animal in animals.Where(a => a.IsMovementWasStarted))
            {
                animal.Repath();
            }
        }

        public void HideAnimalSelection()
        {
            foreach (var animal in animals)
            {
                animal.SelectionIndicator.Hide();
            }
        }

        // Shows the indicator only on the selected animal and raises UpdatedAnimalSelection even
        // when the selection has not changed.
        public void UpdateAnimalSelection()
        {
            foreach (var animal in animals)
            {
                if (animal == selectedAnimal)
                {
                    animal.SelectionIndicator.Show();
                }
                else
                {
                    animal.SelectionIndicator.Hide();
                }
            }
            UpdatedAnimalSelection();
        }

        #endregion

        #region FarmViewBuildingsHandler

        // A non-null value puts CurrentMode into Zoom.
        public BuildingView SelectedBuilding { get; set; }

        public BuildingView GetBuildingByType(BuildingType type)
        {
            return buildings.Find(b => b.Info.Type == type);
        }

        /// <summary>The blocker whose area can be cleared now, or null.</summary>
        public BuildingView GetReadyToUnlockBlocker()
        {
            return buildings.Find(b => blockerHandler.IsBlocker(b.Info.Type)
                && blockerHandler.IsEnoughMoneyToRemoveBlocker(b.Info.Type)
                && blockerHandler.IsEnoughAnimalsCountToRemoveBlocker(b.Info.Type)
                && blockerHandler.IsAdjacentBlockersRemoved(b.Info.Type));
        }

        public void MoveAnimalsUnderBuilding(BuildingView bv)
        {
            var cell = terrain.Value.WorldToAnimalGrid(bv.transform.position);
            foreach (var animal in animals)
            {
                var animalCell = terrain.Value.WorldToAnimalGrid(animal.transform.position);
                // An animal is moved away when its cell is held by this building or it stands on
                // the cell of the building's own position.
                if (terrain.Value.GetAnimalCell(animalCell).LockedBuilding == bv || animalCell.Equals(cell))
                {
                    animal.MoveToRandomPosition(false, true);
                }
            }
        }

        public void MoveBuilding(BuildingView building, Point point, bool rescanGrid = false)
        {
            // Called with the building's old position from Info, before the controller moves it.
            terrain.Value.SetBuildingToGrid(building, building.Info.Position, building.Size, false);
            building.Controller.MoveTo(point);
            MoveAnimalsUnderBuilding(building);
            if (rescanGrid)
            {
                ValroNex.Farm.Pathfinding.AstarPathAdapter.Scan();
            }
        }

        public void CheckUpgradeBuildings()
        {
            bool any = false;
            foreach (var building in buildings)
            {
                // Looks for the next level, e.g. a level 2 building asks for level 3.
                // ReadyToUpgrade is true only when that entry exists and is Unlocked.
                var upgrade = upgradeHandler.GetBuilding(building.Info.Type, building.Info.Level + 1);
                building.ReadyToUpgrade = upgrade != null && upgrade.LockStatus == Shop.ShopLockStatus.Unlocked;
                any |= building.ReadyToUpgrade;
            }
            // BuildingUpgraded is raised once for the whole pass, not once per building.
            if (any)
            {
                BuildingUpgraded();
            }
        }

        public List<BuildingView> GetBuildingsInCurrentArea()
        {
            var area = GetArea(GetEnableToWalkArea());
            if (area == null)
            {
                // With no walkable area, a copy of the full list is returned, so callers can
                // change it without touching this view's list.
                return new List<BuildingView>(buildings);
            }
            // A building counts when the grid cell of its position lies inside the area's bounds.
            return buildings.FindAll(b => area.Bounds.Contains(terrain.Value.WorldToAnimalGrid(b.transform.position)));
        }

        #endregion

        #region FarmViewIndicatorsHandler

        public void Activate()
        {
        }

        public void SetAnimalBubblesEnabled(bool v)
        {
            AnimalBubblesEnabled = v;
            UpdateWishIndicators();
        }

        public void SetAnimalPopupsEnabled(bool enabled)
        {
            // Only stores the flag; unlike the bubble and ready setters, it does not refresh the
            // indicators.
            AnimalPopupsEnabled = enabled;
        }

        public void SetAnimalReadyIndicatorEnabled(bool enabled)
        {
            AnimalReadyIndicatorEnabled = enabled;
            UpdateWishIndicators();
        }

        public void SetVisibleNameAnimalsForPhoto(bool enabled)
        {
            foreach (var animal in animals.Where(a => a.AnimalNameBanner != null))
            {
                animal.AnimalNameBanner.SetVisibleForPhoto(enabled);
            }
        }

        // Has the same effect as SetAnimalBubblesEnabled.
        public void SetAnimalBubblesVisible(bool enabled)
        {
            AnimalBubblesEnabled = enabled;
            UpdateWishIndicators();
        }

        public void UpdateAnimalIndicators()
        {
            UpdateWishIndicators();
            UpdateAnimalSelection();
        }

        public void UpdateWishIndicators()
        {
            // Animals without a wish are skipped. The bubble flag goes straight to the wish, while
            // the ready flag is inverted.
            foreach (var animal in animals.Where(a => a.Controller.Wish != null))
            {
                animal.Controller.Wish.IndicatorEnabled = AnimalBubblesEnabled;
                animal.Controller.Wish.ForceReadyIndicatorDisabled = !AnimalReadyIndicatorEnabled;
                animal.Controller.Wish.UpdateIndicator();
            }
        }

        public void HideNewAnimalPopup()
        {
            // Does nothing unless a DogHouse building exists and its view is a DogBuildingView.
            var dogHouse = GetBuildingByType(BuildingType.DogHouse) as DogBuildingView;
            if (dogHouse != null)
            {
                dogHouse.HideNewAnimalDialog();
            }
        }

        public void HideWishIndicators()
        {
            foreach (var animal in animals)
            {
                animal.HideWishIndicator();
            }
        }

        #endregion

        #region FarmViewMiscHandler, FarmVisibilityHandler

        public void HideShopNotification()
        {
            ShopNotificationVisible = false;
            OnUpdateShopIndicator();
        }

        private void Hide(GameObject go)
        {
            // Objects that are already inactive are not recorded, so ShowHiddenGameObjects will
            // not switch them on later. Hiding the same object twice adds it only once.
            if (go != null && go.activeSelf)
            {
                go.SetActive(false);
                hiddenObjects.Add(go);
            }
        }

        public void HideDecorations()
        {
            foreach (var decoration in decorations)
            {
                Hide(decoration);
            }
        }

        public void ShowDecorations()
        {
            // Switches on every non-null decoration, including any that were inactive before
            // HideDecorations ran.
            foreach (var decoration in decorations.Where(d => d != null))
            {
                decoration.SetActive(true);
                hiddenObjects.Remove(decoration);
            }
        }

        /// <summary>Hides every building except the one holding the given object.</summary>
        public void HideBuildings(GameObject gameObject)
        {
            foreach (var building in buildings)
            {
                // A null argument hides every building. IsChildOf is also true for the building's
                // own transform, so passing the building object itself keeps it shown.
                if (gameObject == null || !gameObject.transform.IsChildOf(building.transform))
                {
                    Hide(building.gameObject);
                }
            }
        }

        public void HideTerrainObjects()
        {
            foreach (var terrainObject in terrainObjects)
            {
                Hide(terrainObject);
            }
        }

        public void ShowHiddenGameObjects()
        {
            // Destroyed objects compare equal to null in Unity and are skipped; the list is
            // emptied afterwards.
            foreach (var go in hiddenObjects.Where(g => g != null))
            {
                go.SetActive(true);
            }
            hiddenObjects.Clear();
        }

        #endregion

        #region FarmViewEventQueue

        public void Init()
        {
            events.Clear();
        }

        // If the farm is not loaded yet, or a queue is already running, the event just waits in
        // the list.
        public void AddEvent(FarmViewEvent evt)
        {
            events.Add(evt);
            StartQueue();
        }

        public void Dispose()
        {
            events.Clear();
            // Stops every coroutine on this behaviour, including an event in progress. Resetting
            // the flag lets a later AddEvent start the queue again.
            StopAllCoroutines();
            queueRunning = false;
        }

        private void StartQueue()
        {
            if (IsLoaded && !queueRunning && events.Count > 0)
            {
                StartCoroutine(PerformEvents());
            }
        }

        /// <summary>Performs the queued events one by one, the highest priority first.</summary>
        private IEnumerator PerformEvents()
        {
            queueRunning = true;
            while (events.Count > 0)
            {
                // OrderByDescending keeps insertion order among equal priorities, e.g. priorities
                // 1, 5, 5 run the first 5, then the second 5, then 1. Events added during the run
                // are considered on the next pass.
                var next = events.OrderByDescending(e => e.Priority).First();
                events.Remove(next);
                // Waits for the event's own coroutine to finish before picking the next one.
                yield return StartCoroutine(next.Perform());
            }
            queueRunning = false;
        }

        #endregion
    }
}
