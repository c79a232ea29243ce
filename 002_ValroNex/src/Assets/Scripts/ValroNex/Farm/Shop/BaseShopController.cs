/*
 * Runs the animal shop: builds the list of shop animals from the settings sorted by unlock level,
 * and works out each animal's lock flags from live data (animals owned, free space, saga level,
 * horseshoes) each time they are read. Buying requires no lock flag at all, spends horseshoes and
 * adds a new AnimalState to the farm. The saved ShopState records which animal types were already
 * shown in the shop and which were notified. Counts of new items and notifications consider only
 * animals that are not hard-locked. The class is registered under five shop interfaces, so callers
 * reach the same instance through any of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Discord;
using ValroNex.Farm.Info;
using ValroNex.Farm.Settings;
using ValroNex.Inventories;
using ValroNex.Saga;
using ValroNex.Utils;
using UnityDI;
using UnityEngine.UI;

namespace ValroNex.Farm.Shop
{
    /// <summary>
    /// Saved shop data. Both lists hold animal types; callers check Contains before adding, so each
    /// type appears at most once.
    /// </summary>
    public class ShopState
    {
        public List<AnimalType> shownAnimals = new List<AnimalType>();
        public List<AnimalType> notifiedAnimals = new List<AnimalType>();
    }

    /// <summary>
    /// The animal shop: the animals of the shop settings, what locks each one, buying with horseshoes.
    /// Remembers which animals the player has seen in the shop (saved as "shop").
    /// </summary>
    [InjectableObject(default(InjectableScope), new Type[] { typeof(ShopItemsInfo), typeof(NewShopItemsInfo), typeof(BuyingHandler), typeof(ShopBehaviour), typeof(NotifiedAnimalsHandler) }, null)]
    public class BaseShopController : DataController<ShopState>, ShopItemsInfo, NewShopItemsInfo, BuyingHandler, ShopBehaviour, NotifiedAnimalsHandler
    {
        /// <summary>An animal on sale.</summary>
        public class ShopAnimal : ShopItem
        {
            /// <summary>
            /// The owning shop, which computes this item's lock status on demand.
            /// </summary>
            private readonly BaseShopController shop;
            private readonly FarmShopSettings.AnimalShopData data;

            public ShopAnimal(BaseShopController shop, FarmShopSettings.AnimalShopData data)
            {
                this.shop = shop;
                this.data = data;
            }

            public AnimalType Type { get { return data.Type; } }
            public int Price { get { return data.Price; } }
            public int UnlockLevel { get { return data.UnlockLevel; } }
            public bool IsSelected { get; set; }
            public Action<ShopAnimal> Clicked { get; set; }

            /// <summary>
            /// Recomputed on every read, so it follows purchases, level-ups and horseshoe changes
            /// without any refresh.
            /// </summary>
            public ShopLockStatus LockStatus
            {
                get { return shop.GetLockStatus(this); }
            }

            public void SetupListElement(ListView listView, ListElement view)
            {
                // The price label is found by the element name "price" inside the list view
                // element.
                view.GetElement<Text>("price").text = Price.ToString();
                var element = view.GetComponent<ValroNex.Farm.UI.ShopListElement>();
                if (element != null)
                {
                    // The view greys out only hard locks; a soft lock such as missing money still
                    // shows the item as selectable.
                    element.Init(LockStatus.HardLocked(), IsSelected, listView.GetComponentInParent<ScrollRect>());
                    element.OnClick = () =>
                    {
                        // Clicked is read when the click happens, so a handler assigned after
                        // setup still receives it.
                        if (Clicked != null)
                        {
                            Clicked(this);
                        }
                    };
                }
            }

            public bool TryBuy()
            {
                return shop.BuyAnimal(this);
            }
        }

        [Dependency("FarmShop")] protected FarmShopSettings settings;
        [Dependency("MyFarm")] protected FarmControllerAnimalHandler animalHandler;
        [Dependency] protected ResourceInventoryController barn;
        [Dependency] protected SagaInfo saga;

        // Empty until Init calls UpdateAll, so every query returns no animals before that.
        private ShopAnimal[] animals = new ShopAnimal[0];

        protected override string componentName
        {
            // Key under which the ShopState is saved.
            get { return "shop"; }
        }

        protected override ShopState CreateDefaultState()
        {
            return new ShopState();
        }

        protected override void Init()
        {
            UpdateAll();
        }

        public void UpdateAll()
        {
            // Sorted by unlock level ascending; OrderBy is stable, so animals with equal levels
            // keep their settings order. New ShopAnimal objects are built, so IsSelected and
            // Clicked set on earlier ones are lost.
            animals = settings.Animals.OrderBy(a => a.UnlockLevel).Select(a => new ShopAnimal(this, a)).ToArray();
        }

        public ReadOnlyArray<ShopAnimal> ShopAnimals
        {
            get { return ReadOnlyArray<ShopAnimal>.Create(animals); }
        }

        public int IndexLastUnlockOnLevel
        {
            // Index of the last animal the current saga level unlocks, or -1 if none. Example:
            // unlock levels [1, 5, 10] with ProceedLevel 7 give 1.
            get { return Array.FindLastIndex(animals, a => a.UnlockLevel <= saga.ProceedLevel); }
        }

        private ShopLockStatus GetLockStatus(ShopAnimal animal)
        {
            // Starts at Unlocked and ORs in one flag for each failed check, so several reasons can
            // combine, for example AlreadyBought together with NotEnoughMoney.
            var status = ShopLockStatus.Unlocked;
            // Any animal of this type already on the farm counts as bought, whichever way it got
            // there.
            if (animalHandler.AllAnimals.Any(a => a.Info.Type == animal.Type))
            {
                status |= ShopLockStatus.AlreadyBought;
            }
            if (saga.ProceedLevel < animal.UnlockLevel)
            {
                status |= ShopLockStatus.NotEnoughXp;
            }
            if (!animalHandler.HasFreeSpaceForNewAnimal)
            {
                status |= ShopLockStatus.NotEnoughPlace;
            }
            if (barn.HorseShoes < animal.Price)
            {
                status |= ShopLockStatus.NotEnoughMoney;
            }
            return status;
        }

        /// <summary>Spends the horseshoes and puts the animal on the farm; refused when anything locks it.</summary>
        public bool BuyAnimal(ShopAnimal currentItem)
        {
            // The lock check runs first and short-circuits, so no horseshoes are spent on a locked
            // animal. A failed spend also refuses the purchase without adding the animal.
            if (currentItem.LockStatus != ShopLockStatus.Unlocked || !barn.SpendHorseShoes(currentItem.Price))
            {
                return false;
            }
            animalHandler.AddAnimal(new AnimalState
            {
                Id = AnimalState.GetNextAnimalId(),
                Type = currentItem.Type,
                Name = animalHandler.GetAnimalShopName(currentItem.Type)
            });
            return true;
        }

        private IEnumerable<ShopAnimal> Available
        {
            // Animals with no flag from the HardLocked mask; soft-locked ones still count as
            // available.
            get { return animals.Where(a => !a.LockStatus.HardLocked()); }
        }

        public int NewShopItems
        {
            // Available animals whose type has not yet been shown in the shop.
            get { return Available.Count(a => !Data.shownAnimals.Contains(a.Type)); }
        }

        public int NewAnimalsNumber
        {
            get { return NewShopItems; }
        }

        public bool HasAnimalsThatCanBeBought
        {
            // Unlike Available, this requires no lock flag at all, so missing horseshoes also rule
            // an animal out.
            get { return animals.Any(a => a.LockStatus == ShopLockStatus.Unlocked); }
        }

        public void Open()
        {
            // Marks every currently available, unshown animal as shown, which drops NewShopItems
            // to zero. It saves even when nothing was added.
            foreach (var animal in Available.Where(a => !Data.shownAnimals.Contains(a.Type)))
            {
                Data.shownAnimals.Add(animal.Type);
            }
            Save();
        }

        public void Close()
        {
        }

        /// <summary>Animals open to buy that the player has not been told about yet.</summary>
        public List<AnimalType> AnimalsThatCanBeNotified
        {
            // A new list is built on each read; changing it does not change the saved state.
            get { return Available.Select(a => a.Type).Where(t => !Data.notifiedAnimals.Contains(t)).ToList(); }
        }

        public void NotifyAboutAnimal(AnimalType animalType)
        {
            // Saves only when the type is new, so repeated calls cost nothing.
            if (!Data.notifiedAnimals.Contains(animalType))
            {
                Data.notifiedAnimals.Add(animalType);
                Save();
            }
        }

        public bool IsNotShownInShopAnimal(AnimalType animalType)
        {
            return !Data.shownAnimals.Contains(animalType);
        }

        public void NotifyShownInShopAnimal(AnimalType animalType)
        {
            if (!Data.shownAnimals.Contains(animalType))
            {
                Data.shownAnimals.Add(animalType);
                Save();
            }
        }
    }
}
