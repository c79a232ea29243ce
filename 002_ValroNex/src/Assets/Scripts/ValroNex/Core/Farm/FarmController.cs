/*
 * Keeps the player's farm state (animals, buildings, unlocked areas, name and id counters) and
 * wraps it in controllers that the rest of the game uses through many handler interfaces. On a new
 * game CreateDefaultState places the starting buildings from FarmSettings and unlocks every area
 * without a blocker. Init rebuilds an animal or building controller for each saved entry. Every
 * change goes through NotifyStateModified, which copies the id counters into the state, saves it,
 * and raises StateModified. Area blockers and building upgrades are paid in Toolbox resources from
 * the barn, and each check runs before anything is spent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Discord;
using ValroNex.Farm.Info;
using ValroNex.Farm.Settings;
using ValroNex.Farm.Shop;
using ValroNex.Inventories;
using ValroNex.SceneLoading;
using ValroNex.Utils;
using ValroNex.Wishes;
using UnityDI;
using Point = ValroNex.Match3.Point;

namespace ValroNex.Farm
{
    /// <summary>
    /// The player's farm: its animals, buildings, unlocked areas and name, saved as "farm".
    /// Loads the farm scene.
    /// </summary>
    [InjectableObject(default(InjectableScope), new Type[]
    {
        typeof(FarmControllerAnimalHandler), typeof(FarmControllerAreaHandler), typeof(FarmControllerBlockerHandler),
        typeof(FarmControllerBuildingHandler), typeof(FarmControllerMigrationHandler), typeof(FarmControllerNameHandler),
        typeof(FarmControllerStateHandler), typeof(UpgradeBuildingHandler), typeof(MyFarmLoader), typeof(SceneTransferProvider)
    }, "MyFarm")]
    public class FarmController : DataController<FarmState>, FarmControllerAnimalHandler, FarmControllerAreaHandler,
        FarmControllerBlockerHandler, FarmControllerBuildingHandler, FarmControllerMigrationHandler, FarmControllerNameHandler,
        FarmControllerStateHandler, UpgradeBuildingHandler, MyFarmLoader, SceneTransferProvider
    {
        // What a migration reports for one animal: its type and its shop price.
        public class AnimalMigrationInfo
        {
            public AnimalType type;
            public int cost;
        }

        // What a migration reports for one area unlocked by removing a blocker: its name, unlock
        // price and experience.
        public class AreaMigrationInfo
        {
            public string name;
            public int cost;
            public int experience;
        }

        // An upgrade offer; LockStatus is worked out from the toolbox count at the moment the
        // offer is built, so it can go stale.
        public class BuildingForUpgrade
        {
            public BuildingType Type;
            public int Level;
            public int Price;
            public ShopLockStatus LockStatus;
        }

        public const string SceneName = "Farm";

        [Dependency] protected FarmSettings farmSettings;
        [Dependency] protected FarmAnimalSettings animalSettings;
        [Dependency] protected FarmBuildingSettings buildingSettings;
        [Dependency("FarmShop")] protected FarmShopSettings shopSettings;
        [Dependency] protected ResourceInventoryController barn;
        [Dependency] protected WishController wishController;
        [Dependency] protected SceneLoader sceneLoader;

        private readonly List<AnimalController> animals = new List<AnimalController>();
        private readonly List<BuildingController> buildings = new List<BuildingController>();

        public event Action onFarmLoaded = delegate { };
        public event Action<string> OnAreaUnlocked = delegate { };
        public event Action<string, BuildingType> OnAreaUnlockedReward = delegate { };
        public event Action<string> BuildingUpgrade = delegate { };
        public event Action<BuildingType> BuildingUpgradeStarted = delegate { };

        // A plain delegate property rather than an event, so assigning it replaces any earlier
        // handler.
        public Action StateModified { get; set; }

        protected override string componentName
        {
            get { return "farm"; }
        }

        protected override FarmState CreateDefaultState()
        {
            var state = new FarmState();
            foreach (var building in farmSettings.startBuildings)
            {
                state.buildings.Add(new BaseBuildingState(building.type, new Point(building.x, building.y)) { Level = building.level });
            }
            foreach (var area in farmSettings.farmAreas)
            {
                // Areas with no blocker building are open from the start and are saved as
                // unlocked.
                if (area.BlockerBuildingID == BuildingType.Undefined)
                {
                    state.unlockedAreas.Add(area.Name);
                }
            }
            return state;
        }

        protected override void Init()
        {
            animals.Clear();
            buildings.Clear();
            // Taking the larger of the saved and static counters means neither ever moves back;
            // NotifyStateModified writes the static ones into Data before each save.
            AnimalState.staticNextAnimalId = Math.Max(Data.nextAnimalId, AnimalState.staticNextAnimalId);
            BaseBuildingState.staticNextBuildingId = Math.Max(Data.nextBuildingId, BaseBuildingState.staticNextBuildingId);
            foreach (var animal in Data.animals)
            {
                animals.Add(CreateAnimalController(animal));
            }
            foreach (var building in Data.buildings)
            {
                buildings.Add(new BuildingControllerImplementation(building, this));
            }
            // With no area chosen yet, the view starts on the first unlocked area.
            if (CurrentVisibleFarmArea == null && Data.unlockedAreas.Count > 0)
            {
                CurrentVisibleFarmArea = Data.unlockedAreas[0];
            }
        }

        internal void NotifyStateModified()
        {
            // The static counters are copied into Data first, so the save includes ids handed out
            // since the last change.
            Data.nextAnimalId = AnimalState.staticNextAnimalId;
            Data.nextBuildingId = BaseBuildingState.staticNextBuildingId;
            Save();
            if (StateModified != null)
            {
                StateModified();
            }
        }

        private AnimalController CreateAnimalController(AnimalState state)
        {
            var settings = animalSettings.GetAnimalTypeData(state.Type);
            // The top level is the index of the last entry in the settings' Levels, for example 3
            // for four levels; an animal type missing from the settings gets a top level of 0.
            int maxLevel = settings != null ? Math.Max(0, settings.Levels.Length - 1) : 0;
            var controller = new AnimalControllerImplementation(state, maxLevel, wishController, this);
            return controller;
        }

        #region MyFarmLoader, SceneTransferProvider

        public void LoadMyFarm()
        {
            // onFarmLoaded is raised from the scene loader's completion callback, not when this
            // method returns.
            sceneLoader.LoadScene(SceneName, sceneName => onFarmLoaded());
        }

        public void Transfer()
        {
            LoadMyFarm();
        }

        #endregion

        #region FarmControllerAnimalHandler

        public AnimalController ZoomAnimal { get; set; }

        public AnimalController LastUpgradedAnimal { get; internal set; }

        public ReadOnlyArray<AnimalController> AllAnimals
        {
            // Each read copies the list, so callers get a snapshot.
            get { return ReadOnlyArray<AnimalController>.Create(animals.ToArray()); }
        }

        public ReadOnlyArray<AnimalController> FarmAnimals
        {
            // Only animals whose placement can be counted are listed; HasFreeSpaceForNewAnimal and
            // the blocker checks use the same filter.
            get { return ReadOnlyArray<AnimalController>.Create(animals.Where(a => a.Placement.CanBeCounted()).ToArray()); }
        }

        public bool HasFreeSpaceForNewAnimal
        {
            // With a maximum of 10, a farm holding 10 counted animals has no room even if more
            // animals sit in uncounted placements.
            get { return animals.Count(a => a.Placement.CanBeCounted()) < farmSettings.maxAnimalsCount; }
        }

        public event Action<AnimalController> AnimalAdded = delegate { };
        public event Action<AnimalController> AnimalRemoved = delegate { };

        public void AddAnimal(AnimalInfo animalInfo)
        {
            var state = new AnimalState(animalInfo);
            Data.animals.Add(state);
            var controller = CreateAnimalController(state);
            animals.Add(controller);
            NotifyStateModified();
            AnimalAdded(controller);
        }

        public void RemoveAnimal(AnimalInfo animalInfo)
        {
            // Animals are matched by Id; an unknown Id changes nothing and raises no event.
            var controller = animals.Find(a => a.Info.Id == animalInfo.Id);
            if (controller == null)
            {
                return;
            }
            animals.Remove(controller);
            Data.animals.RemoveAll(a => a.Id == animalInfo.Id);
            NotifyStateModified();
            AnimalRemoved(controller);
        }

        public string GetAnimalShopName(AnimalType animalType)
        {
            var data = shopSettings.GetAnimalShopData(animalType);
            // Falls back to the enum name when the shop has no entry or its name is empty.
            return data != null && !string.IsNullOrEmpty(data.ShopName) ? data.ShopName : animalType.ToString();
        }

        #endregion

        #region FarmControllerAreaHandler

        public string LastUnlockedFarmArea
        {
            // Areas are appended as they unlock, so the last entry is the newest unlock; null when
            // none is unlocked.
            get { return Data.unlockedAreas.Count > 0 ? Data.unlockedAreas[Data.unlockedAreas.Count - 1] : null; }
        }

        public string CurrentVisibleFarmArea { get; set; }

        public ReadOnlyArray<string> UnlockedAreas
        {
            get { return ReadOnlyArray<string>.Create(Data.unlockedAreas.ToArray()); }
        }

        public bool IsAreaUnlocked(string areaName)
        {
            return Data.unlockedAreas.Contains(areaName);
        }

        /// <summary>The locked area whose blocker asks for the fewest animals.</summary>
        public FarmArea GetLessAnimalsToUpgradeArea()
        {
            // Only locked areas that have a blocker are considered; OrderBy keeps settings order
            // on ties, and the result is null when all are unlocked.
            return farmSettings.farmAreas
                .Where(a => a.BlockerBuildingID != BuildingType.Undefined && !IsAreaUnlocked(a.Name))
                .OrderBy(a => a.UnlockAnimalsCount)
                .FirstOrDefault();
        }

        #endregion

        #region FarmControllerBlockerHandler

        private FarmArea GetBlockedArea(BuildingType blockerId)
        {
            // Finds the first area whose blocker is this building type, or null when the type
            // blocks no area.
            return farmSettings.farmAreas.Find(a => a.BlockerBuildingID == blockerId);
        }

        public bool IsBlocker(BuildingType blockerId)
        {
            var area = GetBlockedArea(blockerId);
            // A blocker counts only while its area is still locked.
            return area != null && !IsAreaUnlocked(area.Name);
        }

        public bool IsEnoughMoneyToRemoveBlocker(BuildingType blockerId)
        {
            var area = GetBlockedArea(blockerId);
            return area != null && barn[Resource.Toolbox] >= area.UnlockPrice;
        }

        public bool IsEnoughAnimalsCountToRemoveBlocker(BuildingType blockerId)
        {
            var area = GetBlockedArea(blockerId);
            return area != null && FarmAnimals.Length >= area.UnlockAnimalsCount;
        }

        public bool IsAdjacentBlockersRemoved(BuildingType blockerId)
        {
            var area = GetBlockedArea(blockerId);
            // Every adjacent blocker must already be cleared; an area with no adjacent blockers
            // passes.
            return area != null && area.AdjacentBlockers.All(b => !IsBlocker(b));
        }

        public bool TryToRemoveBlocker(BuildingType blockerId)
        {
            var area = GetBlockedArea(blockerId);
            // Spend comes last in the chain, so toolboxes are taken only after every other check
            // has passed.
            if (area == null || !IsBlocker(blockerId) || !IsEnoughAnimalsCountToRemoveBlocker(blockerId)
                || !IsAdjacentBlockersRemoved(blockerId) || !barn.Spend(Resource.Toolbox, area.UnlockPrice))
            {
                return false;
            }
            // The area is added to the unlocked list, and its blocker building is removed from
            // both the saved state and the controller list.
            Data.unlockedAreas.Add(area.Name);
            Data.buildings.RemoveAll(b => b.Type == blockerId);
            buildings.RemoveAll(b => b.Info.Type == blockerId);
            Save();
            OnAreaUnlocked(area.Name);
            OnAreaUnlockedReward(area.Name, blockerId);
            NotifyStateModified();
            return true;
        }

        #endregion

        #region FarmControllerBuildingHandler

        public ReadOnlyArray<BuildingController> Buildings
        {
            get { return ReadOnlyArray<BuildingController>.Create(buildings.ToArray()); }
        }

        public void AddBuilding(BuildingType buildingType, Point position)
        {
            var state = new BaseBuildingState(buildingType, position);
            Data.buildings.Add(state);
            buildings.Add(new BuildingControllerImplementation(state, this));
            NotifyStateModified();
        }

        public void RemoveBuilding(BuildingInfo buildingInfo, Func<bool> doAfterRemove, Action doAfterUnlock)
        {
            Data.buildings.RemoveAll(b => b.Id == buildingInfo.Id);
            buildings.RemoveAll(b => b.Info.Id == buildingInfo.Id);
            NotifyStateModified();
            // doAfterUnlock runs only when doAfterRemove is given and returns true.
            if (doAfterRemove != null && doAfterRemove() && doAfterUnlock != null)
            {
                doAfterUnlock();
            }
        }

        #endregion

        #region UpgradeBuildingHandler

        public ReadOnlyArray<BuildingForUpgrade> BuildingsForUpgrade
        {
            get
            {
                var list = new List<BuildingForUpgrade>();
                foreach (var building in buildings)
                {
                    // Each building is offered its next level; a building already at its top level
                    // gets null and is left out.
                    var upgrade = GetBuilding(building.Info.Type, building.Info.Level + 1);
                    if (upgrade != null)
                    {
                        list.Add(upgrade);
                    }
                }
                return ReadOnlyArray<BuildingForUpgrade>.Create(list.ToArray());
            }
        }

        /// <summary>The upgrade that brings the building of the type to the level, or null when there is none.</summary>
        public BuildingForUpgrade GetBuilding(BuildingType type, int level)
        {
            // Upgrade prices are indexed from level 1: with prices {100, 250}, level 2 costs 250
            // and level 3 returns null.
            var prices = buildingSettings.GetBuildingData(type).UpgradePrices;
            if (level < 1 || level > prices.Length)
            {
                return null;
            }
            int price = prices[level - 1];
            return new BuildingForUpgrade
            {
                Type = type,
                Level = level,
                Price = price,
                LockStatus = GetUpgradeStatus(type, level, barn[Resource.Toolbox])
            };
        }

        // Checks only the first building of the type found in the list.
        public bool IsAllreadyUpgrade(BuildingType type, int level)
        {
            var building = buildings.Find(b => b.Info.Type == type);
            return building != null && building.Info.Level >= level;
        }

        public ShopLockStatus GetUpgradeStatus(BuildingType type, int level, int resourceCount)
        {
            var building = buildings.Find(b => b.Info.Type == type);
            var prices = buildingSettings.GetBuildingData(type).UpgradePrices;
            // A missing building or a level outside the price list gives BlockerWasNotUnlocked.
            if (building == null || level < 1 || level > prices.Length)
            {
                return ShopLockStatus.BlockerWasNotUnlocked;
            }
            if (building.Info.Level >= level)
            {
                return ShopLockStatus.AlreadyBought;
            }
            // Upgrades go one level at a time: a building at level 1 asked for level 3 gets
            // PreviousLevelWasNotBought.
            if (building.Info.Level < level - 1)
            {
                return ShopLockStatus.PreviousLevelWasNotBought;
            }
            // With the previous level owned, only money decides: a price of 250 against 200
            // toolboxes gives NotEnoughMoney.
            return resourceCount >= prices[level - 1] ? ShopLockStatus.Unlocked : ShopLockStatus.NotEnoughMoney;
        }

        public bool TryUpgrade(BuildingForUpgrade buildingForUpgrade)
        {
            var building = buildings.Find(b => b.Info.Type == buildingForUpgrade.Type);
            // The status is checked again against the current toolbox count rather than the
            // offer's stored LockStatus, and toolboxes are spent only when it is Unlocked.
            if (building == null || GetUpgradeStatus(buildingForUpgrade.Type, buildingForUpgrade.Level, barn[Resource.Toolbox]) != ShopLockStatus.Unlocked
                || !barn.Spend(Resource.Toolbox, buildingForUpgrade.Price))
            {
                return false;
            }
            // Upgrade(true) raises the level, saves, and raises SkinChanged between the start
            // event and the finished event.
            BuildingUpgradeStarted(building.Info.Type);
            building.Upgrade(true);
            BuildingUpgrade(building.Info.Type.ToString());
            return true;
        }

        #endregion

        #region FarmControllerMigrationHandler

        public List<AnimalMigrationInfo> GetAnimals()
        {
            return animals.Select(a =>
            {
                var shop = shopSettings.GetAnimalShopData(a.Info.Type);
                // Animals with no shop entry report a cost of 0.
                return new AnimalMigrationInfo { type = a.Info.Type, cost = shop != null ? shop.Price : 0 };
            }).ToList();
        }

        public List<AreaMigrationInfo> GetUnlockedAreas()
        {
            var result = new List<AreaMigrationInfo>();
            foreach (var name in Data.unlockedAreas)
            {
                var area = farmSettings.farmAreas.Find(a => a.Name == name);
                // Starting areas without a blocker, and names missing from the settings, are left
                // out.
                if (area != null && area.BlockerBuildingID != BuildingType.Undefined)
                {
                    result.Add(new AreaMigrationInfo { name = name, cost = area.UnlockPrice, experience = area.UnlockExperience });
                }
            }
            return result;
        }

        #endregion

        #region FarmControllerNameHandler

        public string GetFarmName()
        {
            return Data.name;
        }

        public void SetFarmName(string farmName)
        {
            Data.name = farmName;
            // The name is saved at once through NotifyStateModified.
            NotifyStateModified();
        }

        #endregion

        /// <summary>One animal of the farm over its saved state.</summary>
        private class AnimalControllerImplementation : AnimalController
        {
            private readonly AnimalState state;
            private readonly int maxLevel;
            private readonly WishController wishController;
            private readonly FarmController farm;
            /// <summary>
            /// A wish forced from outside; while set, it overrides the cached wish.
            /// </summary>
            private Wish forcedWish;
            /// <summary>
            /// Whether completing the forced wish also raises the animal's level.
            /// </summary>
            private bool upgradeAfterForcedWish;
            /// <summary>
            /// The wish fetched from the WishController, cached until UpdateWish clears it.
            /// </summary>
            private Wish wish;

            public AnimalControllerImplementation(AnimalState state, int maxLevel, WishController wishController, FarmController farm)
            {
                this.state = state;
                this.maxLevel = maxLevel;
                this.wishController = wishController;
                this.farm = farm;
            }

            public event Action StateModified = delegate { };
            public event Action WishChanged = delegate { };

            public AnimalInfo Info { get { return state; } }
            public bool IsFullyUpgraded { get { return state.Level >= maxLevel; } }
            public bool IsBaby { get { return state.Level == 0; } }
            public AnimalPlacementType Placement { get { return state.Placement; } }

            public Wish Wish
            {
                get
                {
                    // A forced wish always takes precedence; otherwise the wish for the animal's
                    // type is fetched once and then reused.
                    if (forcedWish != null)
                    {
                        return forcedWish;
                    }
                    if (wish == null)
                    {
                        wish = wishController.GetWishOfAnimal(state.Type);
                    }
                    return wish;
                }
            }

            /// <summary>Fulfils the wish: the animal grows a level. Returns the new level.</summary>
            public int CompleteWish()
            {
                // The wish and whether to level up are read before forcedWish is cleared, since
                // clearing it changes both.
                var completed = Wish;
                bool upgrade = forcedWish == null || upgradeAfterForcedWish;
                completed.Fulfill();
                forcedWish = null;
                // An animal at level 2 with a top level of 3 reaches 3; at the top level the wish
                // is still fulfilled but the level stays.
                if (upgrade && !IsFullyUpgraded)
                {
                    state.Level++;
                    farm.LastUpgradedAnimal = this;
                }
                Modified();
                // The cached wish is dropped after each completion, so the next read fetches a new
                // one.
                UpdateWish();
                return state.Level;
            }

            /// <summary>
            /// The forced wish replaces the cached one only while set; the cached wish is kept for
            /// later.
            /// </summary>
            public void ForceToWish(Wish wish, bool upgradeAfterWish = false)
            {
                forcedWish = wish;
                upgradeAfterForcedWish = upgradeAfterWish;
                WishChanged();
            }

            public void UnforceToWish()
            {
                forcedWish = null;
                WishChanged();
            }

            public void UpdateWish()
            {
                // A managed wish is disposed before the reference is dropped.
                var managed = wish as ManagedWish;
                if (managed != null)
                {
                    managed.Dispose();
                }
                wish = null;
                WishChanged();
            }

            public void SetName(string newName)
            {
                state.Name = newName;
                Modified();
            }

            public void SetAccessory(string newAccessory)
            {
                state.Accessory = newAccessory;
                // The accessory is recorded as purchased once; an empty or null value removes the
                // current accessory without being recorded.
                if (!string.IsNullOrEmpty(newAccessory) && !state.PurchasedAccessories.Contains(newAccessory))
                {
                    state.PurchasedAccessories.Add(newAccessory);
                }
                Modified();
            }

            public bool HasHeart()
            {
                return state.HasHeart;
            }

            public void ActivateHeart()
            {
                state.HasHeart = true;
                Modified();
            }

            public void DeactivateHeart()
            {
                state.HasHeart = false;
                Modified();
            }

            /// <summary>
            /// Applying a heart has the same effect as deactivating it.
            /// </summary>
            public void ApplyHeart()
            {
                DeactivateHeart();
            }

            /// <summary>
            /// The farm is saved first, so handlers of StateModified see the change already stored.
            /// </summary>
            private void Modified()
            {
                farm.NotifyStateModified();
                StateModified();
            }

            /// <summary>
            /// Two animal controllers are equal when their Ids match.
            /// </summary>
            public bool Equals(AnimalController controller)
            {
                return controller != null && controller.Info.Id == state.Id;
            }
        }

        /// <summary>One building of the farm over its saved state.</summary>
        private class BuildingControllerImplementation : BuildingController
        {
            private readonly BaseBuildingState state;
            private readonly FarmController farm;

            public BuildingControllerImplementation(BaseBuildingState state, FarmController farm)
            {
                this.state = state;
                this.farm = farm;
            }

            public event Action<string, Action> SkinChanged = delegate { };
            public event Action PositionChanged = delegate { };

            public BuildingInfo Info { get { return state; } }

            /// <summary>
            /// Each change writes the saved state, saves the farm through NotifyStateModified, then
            /// raises the matching event.
            /// </summary>
            public void MoveTo(Point point)
            {
                state.Position = point;
                farm.NotifyStateModified();
                PositionChanged();
            }

            public void SetSkin(string skinKey)
            {
                state.Skin = skinKey;
                farm.NotifyStateModified();
                NotifySkinChanged();
            }

            /// <summary>
            /// The level rises by one with no bound check here; TryUpgrade checks against the price
            /// list before calling it.
            /// </summary>
            public void Upgrade(bool notifySkinChanged = false)
            {
                state.Level++;
                farm.NotifyStateModified();
                if (notifySkinChanged)
                {
                    NotifySkinChanged();
                }
            }

            public void NotifySkinChanged()
            {
                SkinChanged(state.Skin, null);
            }

            /// <summary>
            /// Components are stored in the building's saved state, so they live as long as that
            /// state.
            /// </summary>
            public T AddComponent<T>(T component) where T : class
            {
                return state.AddComponent(component);
            }

            public T GetComponent<T>() where T : class
            {
                return state.GetComponent<T>();
            }

            public void RemoveComponent(object obj)
            {
                state.RemoveComponent(obj);
            }
        }
    }
}
