/*
 * Counts how many wishes each animal has fulfilled and turns that animal's next remaining
 * prototype from the wish sequence into a live wish. Init and the migration hook fill resourcePool
 * with the resource counts of every animal's remaining wishes. SetCurrentRewardInfo walks the
 * unlock-ordered generation sequence against barn stock to choose the reward resources, and
 * InactiveResource combines that choice with the list passed to SetAllAnimalsWishes. Wishes built
 * by GetWishOfAnimal stay in loadedWished until the next scene unload disposes them; fulfilling
 * one raises WishFulfilled, increments the saved count and saves. SetSelectedAnimalWish replaces
 * ActiveWishData and raises ActiveWishChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValroNex.Farm.Info;
using ValroNex.Extensions;
using ValroNex.Wishes.Implementations;
using UnityEngine.SceneManagement;

using ValroNex.Wishes.Rewards;
using ValroNex.Wishes.Sequence;

namespace ValroNex.Wishes
{
    /// <summary>
    /// Обязанности:
    /// Сохраняет прогресс игрока в желаниях животных (кол-во уже выполненных желаний)
    /// </summary>
    [Discord.InjectableObject(typeof(WishController))]
    public class WishControllerImplementaion : Discord.DataController<WishControllerState>, WishController
    {
        /// <summary>
        /// Injected dependencies: sequence supplies each animal's prototype list, barn is indexed
        /// by resource to give stock counts, and farmShopSettings, bound under the name "FarmShop",
        /// lists the animals with their unlock levels.
        /// </summary>
        [UnityDI.Dependency]
        protected WishesSequence sequence;
        [UnityDI.Dependency]
        protected WishSettings settings;
        [UnityDI.Dependency]
        protected Saga.SagaInfo saga;
        [UnityDI.Dependency]
        protected Inventories.ResourceInventoryController barn;
        [UnityDI.Dependency("FarmShop")]
        protected Farm.Settings.FarmShopSettings farmShopSettings;
        [UnityDI.Dependency]
        protected Common.MigrationEvents MigrationEvents;

        /// <summary>
        /// Holds the wishes created by GetWishOfAnimal only so OnSceneUnloaded can dispose them;
        /// EmptyWish results are never added.
        /// </summary>
        private List<ManagedWish> loadedWished = new List<ManagedWish>();

        // эвент активного запроса
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Action _activeWishChanged = () =>
        {
        };

        // эвент выполнения запроса
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Action _wishFulfilled = () =>
        {
        };

        /// <summary>
        /// Returns the same state object as Data; the state is a class, so no copy is made.
        /// </summary>
        public WishControllerState DebugState
        {
            get { return Data; }
        }

        /// <summary>
        /// Handlers are added to a delegate that starts out holding an empty lambda, so
        /// _activeWishChanged() can be invoked without a null check even when nothing has
        /// subscribed.
        /// </summary>
        public event Action ActiveWishChanged
        {
            add { _activeWishChanged += value; }
            remove { _activeWishChanged -= value; }
        }

        /// <summary>
        /// Same pattern as ActiveWishChanged; it fires from a wish's fulfil callback before the
        /// fulfilled count is incremented.
        /// </summary>
        public event Action WishFulfilled
        {
            add { _wishFulfilled += value; }
            remove { _wishFulfilled -= value; }
        }

        #region WishController

        /// <summary>
        /// Returns the ActiveWishData object itself, typed as ActiveWishInfo.
        /// </summary>
        public ActiveWishInfo ActiveWish
        {
            get
            {
                return ActiveWishData;
            }
        }

        /// <summary>
        /// Never modified in place: Init and the migration hook reset it to no animal and
        /// Resource.Nothing, and SetSelectedAnimalWish replaces it.
        /// </summary>
        public ActiveWishData ActiveWishData { get; private set; }

        /// <summary>
        /// Null until SetAllAnimalsWishes is called. The list is stored by reference, so
        /// InactiveResource sees any later changes the caller makes to it.
        /// </summary>
        public List<Wish> AllAnimalsWishes { get; private set; }
        
        /// <summary>
        /// Prefers a wish furthest from completion. For example, LeftToFulfill values 2, 5 and 5
        /// give a maximum of 5, and one of the two wishes at 5 is chosen if its Resource is
        /// nonzero. If the list is null or empty, or no wish qualifies, it falls back to
        /// DefaultRewardResource, and then to Resource.Nothing.
        /// </summary>
        public Resource InactiveResource
        {
            get
            {
                var inactiveResource = Resource.Nothing;
                // The count check matters because Max throws on an empty sequence.
                if (AllAnimalsWishes != null && AllAnimalsWishes.Count > 0)
                {
                    var maxLeftValue = AllAnimalsWishes.Max(w => w.LeftToFulfill);
                    // A wish at the maximum whose Resource is zero is excluded, so this list can
                    // be empty even when the wish list is not.
                    var maxLeftResources = AllAnimalsWishes.FindAll(w => w.Resource != 0 && w.LeftToFulfill == maxLeftValue);
                    if (maxLeftResources.Count > 0)
                    {
                        // Random() is an extension on the list; the Count check guarantees it has
                        // at least one element to choose from.
                        var maxLeftResource = maxLeftResources.Random();
                        inactiveResource = maxLeftResource.Resource;
                    }
                    else if (DefaultRewardResource != Resource.Nothing)
                    {
                        inactiveResource = DefaultRewardResource;
                    }
                }
                else if (DefaultRewardResource != Resource.Nothing)
                {
                    inactiveResource = DefaultRewardResource;
                }
                return inactiveResource;
            }
        }

        /// <summary>
        /// These three are written only by SetCurrentRewardInfo.
        /// </summary>
        public Resource DefaultRewardResource { get; private set; }
        public Resource AdditionalSimpleReward { get; private set; }
        public Resource AdditionalExtraReward { get; private set; }

        #endregion

        protected override void Init()
        {
            // Subscribing here lets every scene unload dispose the wishes built during that scene.
            SceneManager.sceneUnloaded += OnSceneUnloaded;
            loadedWished.Clear();
            ActiveWishData = new ActiveWishData()
            {
                AnimalType = AnimalType.None,
                ResourceType = Resource.Nothing
            };
            // FillResourcePool adds onto whatever resourcePool already holds; it does not clear it
            // first.
            FillResourcePool();

            Opencoding.CommandHandlerSystem.CommandHandlers.RegisterCommandHandlers(this);
        }

        /// <summary>
        /// Simulates stock use along the generation sequence. For example, with simpleRewardNumber
        /// 2, barn 10 and two simple wishes for the same resource with counts 5 and 10: the first
        /// needs 0+5-2=3, which fits, so need becomes 3 and AdditionalSimpleReward is set. The
        /// second needs 3+10-2=11, which exceeds 10, so that resource becomes DefaultRewardResource
        /// and the scan stops.
        /// </summary>
        public void SetCurrentRewardInfo(RewardSequence.Element rewardInfo)
        {
            List<ResourceWishPrototype> wishes = GetWishGenerationSequence();

            Resource defaultRewardResourceSimple = Resource.Nothing;
            Resource defaultRewardResourceExtra = Resource.Nothing;
            Resource defaultRewardResource = Resource.Nothing;
            // Running total of barn stock that the wishes walked so far would use, net of the
            // reward number; each resource starts at zero.
            Dictionary<Resource, int> resourcesNeed = new Dictionary<Resource, int>();

            foreach (var wish in wishes)
            {
                var resKey = wish.resource;
                if (!resourcesNeed.ContainsKey(resKey))
                {
                    resourcesNeed[resKey] = 0;
                }

                // A wish whose resource has no pool entry is skipped apart from getting a zero in
                // resourcesNeed.
                if (resourcePool.ContainsKey(resKey))
                {
                    // Extra resources are offset by extraRewardNumber, and all others by
                    // simpleRewardNumber.
                    if (Tools.IsExtraResource(resKey))
                    {
                        if (barn[resKey] < resourcesNeed[resKey] + wish.count - rewardInfo.extraRewardNumber)
                        {
                            if (defaultRewardResource == Resource.Nothing)
                            {
                                defaultRewardResource = resKey;
                                // The break ends the whole scan at the first shortfall, so later
                                // wishes never change any of the three results.
                                break;
                            }
                        }
                        else
                        {
                            resourcesNeed[resKey] += (wish.count - rewardInfo.extraRewardNumber);
                        }

                        // Only the first extra resource whose need was covered is kept.
                        if (defaultRewardResourceExtra == Resource.Nothing)
                        {
                            defaultRewardResourceExtra = resKey;
                        }
                    }
                    else
                    {
                        if (barn[resKey] < resourcesNeed[resKey] + wish.count - rewardInfo.simpleRewardNumber)
                        {
                            if (defaultRewardResource == Resource.Nothing)
                            {
                                defaultRewardResource = resKey;
                                break;
                            }
                        }
                        else
                        {
                            resourcesNeed[resKey] += (wish.count - rewardInfo.simpleRewardNumber);
                        }

                        if (defaultRewardResourceSimple == Resource.Nothing)
                        {
                            defaultRewardResourceSimple = resKey;
                        }
                    }
                }
            }

            AdditionalSimpleReward = defaultRewardResourceSimple;
            AdditionalExtraReward = defaultRewardResourceExtra;
            // Precedence: the shortfall resource first, then the first covered extra resource,
            // then the first covered simple resource; the result is Resource.Nothing if none of
            // these was set.
            DefaultRewardResource = defaultRewardResource == Resource.Nothing ? defaultRewardResourceExtra == Resource.Nothing ? defaultRewardResourceSimple : defaultRewardResourceExtra : defaultRewardResource;
        }

        /// <summary>
        /// Builds the order in which wishes come up: animals sorted by unlock level, five per
        /// batch. In each batch, the first wishes of all its animals come before their second
        /// wishes.
        /// </summary>
        private List<ResourceWishPrototype> GetWishGenerationSequence()
        {
            List<ResourceWishPrototype> wishPrototypes = new List<ResourceWishPrototype>();
            // Batches are counted by ceiling division: 12 animals give (12+4)/5 = 3 batches,
            // covering [0,5), [5,10) and [10,12).
            int batchSize = 5;

            List<Farm.Settings.FarmShopSettings.AnimalShopData> animals = new List<Farm.Settings.FarmShopSettings.AnimalShopData>(farmShopSettings.Animals);
            // Sorts by ascending UnlockLevel. List.Sort is not stable, so animals with equal
            // levels have no guaranteed order.
            animals.Sort((a, b) => { return a.UnlockLevel < b.UnlockLevel ? -1 : a.UnlockLevel > b.UnlockLevel ? 1 : 0; });
            int batchesAmount = (animals.Count + batchSize - 1) / batchSize;
            for (int batch = 0; batch != batchesAmount; batch++)
            {
                int batchStart = batch * batchSize;
                // Caps the last batch at the end of the array; the original Length equals the
                // sorted copy's Count.
                int batchEnd = Math.Min((batch + 1) * batchSize, farmShopSettings.Animals.Length);

                // Первые запросы каждого животного
                for (int i = batchStart; i != batchEnd; i++)
                {
                    AnimalType animalType = animals[i].Type;
                    var animalWishes = sequence.GetAnimalWishes(animalType);
                    // An animal's first wish is included only while it has fulfilled none.
                    bool animalFulfilled = base.Data.fulfilledAnimalsWishes.ContainsKey(animalType) && base.Data.fulfilledAnimalsWishes[animalType] > 0;
                    if (animalWishes.Count > 0 && !animalFulfilled)
                    {
                        wishPrototypes.Add(animalWishes[0]);
                    }
                }

                // Предварительные запросы каждого животного
                for (int i = batchStart; i != batchEnd; i++)
                {
                    AnimalType animalType = animals[i].Type;
                    var animalWishes = sequence.GetAnimalWishes(animalType);
                    // The second wish is included while fewer than two have been fulfilled, so it
                    // can still appear after the first one is done.
                    bool animalFulfilled = (base.Data.fulfilledAnimalsWishes.ContainsKey(animalType) && base.Data.fulfilledAnimalsWishes[animalType] > 1);
                    if (animalWishes.Count > 1 && !animalFulfilled)
                    {
                        wishPrototypes.Add(animalWishes[1]);
                    }
                }
            }
            return wishPrototypes;
        }

        /// <summary>
        /// Holds, for each resource, the summed counts of all remaining wishes.
        /// SetCurrentRewardInfo considers only resources that have an entry here.
        /// </summary>
        private Dictionary<Resource, int> resourcePool = new Dictionary<Resource, int>();

        private void FillResourcePool()
        {
            // Walks every declared AnimalType value, None included.
            var animalsIter = Enum.GetValues(typeof(AnimalType)).Cast<AnimalType>();
            foreach (var animal in animalsIter)
            {
                var prototypes = GetAvailableWishesForAnimal(animal);
                foreach (var prototype in prototypes)
                {
                    var requirement = prototype.resource;
                    var count = prototype.count;
                    AddResourcesToPool(requirement, count);
                }
            }
        }

        /// <summary>
        /// Writes the pool as one Info line, for example "[A 12][B 3]", with keys printed by enum
        /// name.
        /// </summary>
        public void LogResourcePool()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var kvp in resourcePool)
            {
                sb.AppendFormat("[{0} {1}]", kvp.Key, kvp.Value);
            }
            Discord.Log.Info(sb.ToString());
        }

        /// <summary>
        /// Creates the entry on first use, otherwise accumulates, so duplicate prototypes for the
        /// same resource add up.
        /// </summary>
        private void AddResourcesToPool(Resource resource, int count)
        {
            if (resourcePool.ContainsKey(resource))
            {
                resourcePool[resource] += count;
            }
            else
            {
                resourcePool.Add(resource, count);
            }
        }

        /// <summary>
        /// чистит неуничтоженные запросы, на них нет ссылок (но, возможно, их убьют в другом месте)
        /// </summary>
        /// <param name="scene"></param>
        private void OnSceneUnloaded(Scene scene)
        {
            foreach (ManagedWish w in loadedWished)
            {
                w.Dispose();
            }

            loadedWished.Clear();
        }

        #region save

        /// <summary>
        /// A fresh state has an empty dictionary, so every animal counts as having fulfilled
        /// nothing.
        /// </summary>
        protected override WishControllerState CreateDefaultState()
        {
            return new WishControllerState();
        }

        #endregion

        #region Wishes

        /// <summary>
        /// Constant name string that this class supplies to the DataController base.
        /// </summary>
        protected override string componentName
        {
            get { return "wishController"; }
        }

        /// <summary>
        /// загружает запрос животного
        /// </summary>
        /// <param name="animal"></param>
        /// <returns>Запрос</returns>
        public Wish GetWishOfAnimal(AnimalType animal)
        {
            // Only the first remaining prototype becomes a wish. When none remain, an EmptyWish is
            // returned and is not tracked.
            var animalWishes = GetAvailableWishesForAnimal(animal);
            ManagedWish animalWish = new EmptyWish();

            if (animalWishes.Count > 0)
            {
                // On fulfil, subscribers run first, then the count is incremented and saved. Each
                // call builds and tracks a new instance, even for the same animal.
                animalWish = animalWishes[0].Create(() =>
                {
                    _wishFulfilled();
                    base.Data.FulfillAnimalWish(animal);
                    base.Save();
                });
                loadedWished.Add(animalWish);
            }

            return animalWish;
        }

        /// <summary>
        /// Includes fulfilled wishes and keeps duplicates, in sequence order.
        /// </summary>
        public List<Resource> GetAllWishResources(AnimalType animal)
        {
            var animalWishes = GetAllWishesForAnimal(animal);
            List<Resource> wishResources = new List<Resource>();
            foreach (var aw in animalWishes)
            {
                wishResources.Add(aw.resource);
            }

            return wishResources;
        }

        /// <summary>
        /// устанавливает активный запрос уровня
        /// вызывается когда игрок выбирает запрос животного из уровня
        /// </summary>
        /// <param name="animal"></param>
        /// <param name="wish"></param>
        public void SetSelectedAnimalWish(AnimalType animal, Wish wish)
        {
            // Only a ResourcesWish that is not yet ready becomes active, with Number taken from
            // NeededForWish.
            if (wish is ResourcesWish && !wish.ReadyToFulfill)
            {
                // Проверка на запрос ресурсов, который еще не выполнен

                var resource = wish.Resource;
                var count = wish.NeededForWish;

                ActiveWishData = new ActiveWishData()
                {
                    AnimalType = animal,
                    ResourceType = resource,
                    Number = count
                };
            }
            else
            {
                // иначе (если неактивный выбран) тоже сбрасываем
                ActiveWishData = new ActiveWishData()
                {
                    AnimalType = AnimalType.None,
                    ResourceType = Resource.Nothing,
                    Number = 0
                };
            }

            // Raised on every call, even when the new data equals the old.
            _activeWishChanged();
        }

        /// <summary>
        /// Stores the caller's list by reference without copying it.
        /// </summary>
        public void SetAllAnimalsWishes(List<Wish> wishes)
        {
            AllAnimalsWishes = wishes;
        }

        /// <summary>
        /// Drops the first N prototypes, where N is the fulfilled count capped at the list length;
        /// for example, 4 prototypes with 6 fulfilled removes 4 and leaves an empty list.
        /// </summary>
        private List<ResourceWishPrototype> GetAvailableWishesForAnimal(AnimalType animal)
        {
            var animalWishes = sequence.GetAnimalWishes(animal);

            // Убираем уже выполненные запросы
            if (animalWishes.Count > 0)
            {
                if (base.Data.fulfilledAnimalsWishes.ContainsKey(animal))
                {
                    // RemoveRange works in place on the list that GetAnimalWishes returned.
                    animalWishes.RemoveRange(0, Math.Min(animalWishes.Count, base.Data.fulfilledAnimalsWishes[animal]));
                }
            }

            return animalWishes;
        }

        /// <summary>
        /// Returns the sequence list unfiltered, fulfilled wishes included.
        /// </summary>
        private List<ResourceWishPrototype> GetAllWishesForAnimal(AnimalType animal)
        {
            var animalWishes = sequence.GetAnimalWishes(animal);
            return animalWishes;
        }

        /// <summary>
        /// Removes the entry once it reaches zero or below: 5 minus 7 gives -2, so the key is
        /// dropped. A resource with no entry is ignored.
        /// </summary>
        private void RemoveResourceFromPool(Resource resource, int number)
        {
            if (resourcePool.ContainsKey(resource))
            {
                resourcePool[resource] -= number;
                if (resourcePool[resource] <= 0)
                {
                    resourcePool.Remove(resource);
                }
            }
        }

        /// <summary>
        /// Matches any prototype with this animal and resource, whether or not it has been
        /// fulfilled.
        /// </summary>
        public bool IsAnimalCanWish(AnimalType animalType, Resource resourceType)
        {
            var prototype = sequence.resourceWishes.Find((x) => (x.animal == animalType && x.resource == resourceType));
            return prototype != null;
        }
        #endregion

        /**********************************************************************/
        #region DI.IInjected

        public override void OnInjected()
        {
            // Base injection runs first, then the migration listener is attached, since
            // MigrationEvents is an injected field.
            base.OnInjected();

            MigrationEvents.onMigrationBeforeStart += OnMigrationBeforeStart;
        }

        /// <summary>
        /// Clears the active wish, resets the saved state through the base class, then adds the
        /// remaining wishes' counts, now based on the reset state, onto resourcePool.
        /// </summary>
        private void Migration_1_0_2_BeforeStart()
        {
            ActiveWishData = new ActiveWishData()
            {
                AnimalType = AnimalType.None,
                ResourceType = Resource.Nothing
            };
            base.Reset();
            FillResourcePool();
        }

        #endregion
    }
}
