/*
 * Wish contract: set up with an animal view and an indicator, it reports readiness and the amount
 * left, fulfils, drives the indicator through several flags and a mode, and exposes its resource
 * and needed count.
 */
using ValroNex.Farm.MapObjects.Animals;

namespace ValroNex.Wishes
{
    public interface Wish
    {
        bool IsRealWish { get; }
        void Init(AnimalView animalView, WishIndicator wishIndicator);
        bool ReadyToFulfill { get; }
        int LeftToFulfill { get; }
        void Fulfill();
        void UpdateIndicator();
        bool IndicatorEnabled { get; set; }
        bool IsSelectedAnimal { get; set; }
        WishIndicatorMode IndicatorMode { get; set; }
        bool ForceReadyIndicatorDisabled { get; set; }
        void InitRewardDialog(WishRewardDialog rewardDialog);
        Resource Resource { get; }
        int NeededForWish { get; }
    }
}
