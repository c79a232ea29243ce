using ValroNex.Farm.MapObjects.Animals;

namespace ValroNex.Wishes.Implementations
{
    /// <summary>The wish of an animal that wishes for nothing more.</summary>
    public class EmptyWish : ManagedWish
    {
        private WishIndicator indicator;

        public bool IsRealWish { get { return false; } }
        public bool ReadyToFulfill { get { return false; } }
        public int LeftToFulfill { get { return 0; } }
        public bool IndicatorEnabled { get; set; }
        public bool IsSelectedAnimal { get; set; }
        public WishIndicatorMode IndicatorMode { get; set; }
        public bool ForceReadyIndicatorDisabled { get; set; }
        public Resource Resource { get { return Resource.Nothing; } }
        public int NeededForWish { get { return 0; } }

        public void Init(AnimalView animalView, WishIndicator wishIndicator)
        {
            indicator = wishIndicator;
            UpdateIndicator();
        }

        public void Fulfill()
        {
        }

        public void UpdateIndicator()
        {
            if (indicator != null)
            {
                indicator.Hide();
            }
        }

        public void InitRewardDialog(WishRewardDialog rewardDialog)
        {
        }

        public void Dispose()
        {
        }
    }
}
