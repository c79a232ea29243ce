using System;
using Discord;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Inventories;
using UnityDI;
using UnityEngine;

namespace ValroNex.Wishes.Implementations
{
    /// <summary>
    /// An animal's wish for resources from the barn. Fulfilling pays the resources (spent from the barn when
    /// it holds them; the tutorial gives them) and leaves the animal ready for its feeding (or combing).
    /// </summary>
    public class ResourcesWish : ManagedWish, WishInteractor
    {
        [Dependency] protected ResourceInventoryController barn;
        [Dependency] protected WishSettings wishSettings;
        [Dependency] protected ResourceIcons resourceIcons;

        private readonly ResourceWishPrototype prototype;
        private readonly Action onFulfilled;
        private WishIndicator indicator;
        private bool fulfilled;

        public ResourcesWish(ResourceWishPrototype prototype, Action onFulfilled)
        {
            this.prototype = prototype;
            this.onFulfilled = onFulfilled;
            Core.BuildUp(this);
            barn.OnChanged += OnBarnChanged;
        }

        private AnimalWishSettings.WishData Data
        {
            get { return wishSettings.GetResourceWish(prototype.animal, prototype.resource) ?? new AnimalWishSettings.WishData { resource = prototype.resource }; }
        }

        public bool IsRealWish { get { return true; } }
        public bool ReadyToFulfill { get { return fulfilled || barn[prototype.resource] >= prototype.count; } }
        public int LeftToFulfill { get { return fulfilled ? 0 : Math.Max(0, prototype.count - barn[prototype.resource]); } }
        public bool IndicatorEnabled { get; set; } = true;
        public bool IsSelectedAnimal { get; set; }
        public WishIndicatorMode IndicatorMode { get; set; }
        public bool ForceReadyIndicatorDisabled { get; set; }
        public Resource Resource { get { return prototype.resource; } }
        public int NeededForWish { get { return prototype.count; } }

        public void Init(AnimalView animalView, WishIndicator wishIndicator)
        {
            indicator = wishIndicator;
            UpdateIndicator();
        }

        public void Fulfill()
        {
            if (fulfilled)
            {
                return;
            }
            if (barn[prototype.resource] >= prototype.count)
            {
                barn.Spend(prototype.resource, prototype.count);
            }
            fulfilled = true;
            UpdateIndicator();
            onFulfilled();
        }

        public void UpdateIndicator()
        {
            if (indicator == null)
            {
                return;
            }
            if (!IndicatorEnabled)
            {
                indicator.Hide();
            }
            else if (ReadyToFulfill && !ForceReadyIndicatorDisabled)
            {
                indicator.ShowAttentionSprite();
            }
            else
            {
                indicator.ShowIconSmall(resourceIcons.GetSprite(prototype.resource), null,
                    string.Format("{0}/{1}", Math.Min(barn[prototype.resource], prototype.count), prototype.count));
            }
        }

        public void InitRewardDialog(WishRewardDialog rewardDialog)
        {
            rewardDialog.Init(resourceIcons.GetSprite(prototype.resource), prototype.count, Data.rewardCoins, Data.rewardExperience);
        }

        private void OnBarnChanged(Resource resource, int oldCount, int newCount)
        {
            if (resource == prototype.resource)
            {
                UpdateIndicator();
            }
        }

        public void Dispose()
        {
            barn.OnChanged -= OnBarnChanged;
        }

        #region WishInteractor

        public float Progress { get; set; }
        public AnimalWishSettings.InteractionType InteractionType { get { return Data.interactionType; } }
        public int InteractionNumber { get { return Data.interactionNumber; } }
        public float InteractionLength { get { return Data.interactionLength; } }
        public AnimalBehaviour AnimatorBehaviour { get { return Data.behaviour; } }

        public GameObject GetInteractionPrefab(Transform parent)
        {
            var prefab = Data.interactionPrefab;
            if (prefab == null)
            {
                return null;
            }
            var instance = UnityEngine.Object.Instantiate(prefab);
            instance.transform.SetParent(parent, false);
            return instance;
        }

        public void OnInteractionFinished()
        {
            Progress = 0f;
        }

        public void ShowRewardsForLastInteraction(Action complete = null)
        {
            if (complete != null)
            {
                complete();
            }
        }

        #endregion
    }
}
