/*
 * Shows the farm's list of booster packs and buys them. Show opens the panel and refreshes every
 * list element from the BoosterShop's packs and the player's saga level. Packs marked free with
 * SetFreeBooster cost nothing on the next Buy and then revert to their diamond price. Each pack
 * type's list element is created on first use and reused afterwards. Hide works only when
 * CanBeHidden was set, and it runs the callback passed to Show once.
 */
using System;
using System.Collections.Generic;
using Discord;
using ValroNex.Match3.Boosters;
using ValroNex.Match3.Boosters.BoostersPack;
using ValroNex.Saga;
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm.UI
{
    /// <summary>
    /// The puppies' booster shop on the farm: a list of booster packs to buy with diamonds; a pack given
    /// free once goes for nothing the next time.
    /// </summary>
    [InjectableSceneObject]
    public class BoosterShopPanel : BaseMonoBehaviour
    {
        [Dependency] protected BoosterShop boosterShop;
        [Dependency] protected BoosterInventary boosterInventary;
        [Dependency] protected SagaInfo saga;

        [SerializeField] private GameObject content;
        [SerializeField] private Transform listContainer;
        [SerializeField] private BoosterShopListElement elementPrefab;

        private readonly Dictionary<BoosterPackType, BoosterShopListElement> elements = new Dictionary<BoosterPackType, BoosterShopListElement>();
        /// <summary>
        /// Pack types that go free on their next purchase; each type is held at most once.
        /// </summary>
        private readonly List<BoosterPackType> freePacks = new List<BoosterPackType>();
        /// <summary>
        /// The callback from the last Show, cleared before it runs.
        /// </summary>
        private Action onHidden;

        public event Action<BoosterPackType> OnBought = delegate { };
        public event Action OnClick = delegate { };

        public bool CanBeHidden { get; set; }
        public bool IsShown { get; private set; }

        private void Awake()
        {
            BuildUp();
        }

        public void SetFreeBooster(BoosterPackType type)
        {
            if (!freePacks.Contains(type))
            {
                freePacks.Add(type);
            }
        }

        public void Show(Action onHidden)
        {
            this.onHidden = onHidden;
            IsShown = true;
            if (content != null)
            {
                content.SetActive(true);
            }
            UpdateList();
        }

        public void Hide()
        {
            // Callers must set CanBeHidden before each Hide, since a successful Hide resets it to
            // false.
            if (!CanBeHidden)
            {
                return;
            }
            IsShown = false;
            CanBeHidden = false;
            if (content != null)
            {
                content.SetActive(false);
            }
            // The callback is taken out of the field before it runs, so it runs once even if it
            // calls Show or Hide again.
            var callback = onHidden;
            onHidden = null;
            if (callback != null)
            {
                callback();
            }
        }

        private void UpdateList()
        {
            foreach (var pack in boosterShop.GetBoosterPackList())
            {
                var element = GetShopElement(pack.Type);
                if (element == null)
                {
                    continue;
                }
                // A pack counts as unlocked once the saga level reaches its unlock level; locked
                // packs show that level instead of a price.
                if (saga.ProceedLevel >= pack.UnlockLevel)
                {
                    // Unlocked packs show the count of their first booster, or 0 when they have
                    // none, and a price of 0 while they are free.
                    element.SetActiveData(pack.Boosters.Length > 0 ? pack.Boosters[0].Count : 0, freePacks.Contains(pack.Type) ? 0 : pack.Price);
                }
                else
                {
                    element.SetInactiveData(pack.UnlockLevel);
                }
            }
        }

        public BoosterShopListElement GetShopElement(BoosterPackType type)
        {
            BoosterShopListElement element;
            // Elements are created lazily and cached per pack type; the result is null when no
            // element is cached and no prefab is set.
            if (!elements.TryGetValue(type, out element) && elementPrefab != null)
            {
                element = Instantiate(elementPrefab);
                element.transform.SetParent(listContainer != null ? listContainer : transform, false);
                var packType = type;
                // The buy and unlock callbacks read the pack and the saga level when they are
                // called, so they follow later level changes.
                element.Init(boosterShop.GetBoosterPackSprite(type), packType.ToString(), () => Buy(packType),
                    () => saga.ProceedLevel >= boosterShop.GetBoosterPack(packType).UnlockLevel);
                elements.Add(type, element);
            }
            return element;
        }

        public void ScrollToShopElement(BoosterPackType type)
        {
            var element = GetShopElement(type);
            if (element != null)
            {
                // Moving the element to first sibling places it at the top of its container.
                element.transform.SetAsFirstSibling();
            }
        }

        /// <summary>Buys the pack: free the first time after SetFreeBooster, else for diamonds.</summary>
        public void Buy(BoosterPackType type)
        {
            OnClick();
            // Remove returns true only when the type was listed, so a free pack is given once and
            // is taken off the free list at the same moment.
            if (freePacks.Remove(type))
            {
                foreach (var booster in boosterShop.GetBoosterPack(type).Boosters)
                {
                    // A free pack puts each of its boosters straight into the inventory, tagged
                    // with the "puppies" source, without spending diamonds.
                    boosterInventary.AddBooster(booster.Type, booster.Count, "puppies");
                }
                OnBought(type);
                UpdateList();
                return;
            }
            // A paid purchase raises OnBought and refreshes the list only from the shop's
            // completion callback.
            boosterShop.Buy(type, () =>
            {
                OnBought(type);
                UpdateList();
            });
        }
    }
}
