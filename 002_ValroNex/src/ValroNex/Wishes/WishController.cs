/*
 * Wish controller contract: looks up wishes and wish resources per animal, exposes the active wish
 * and all animal wishes, accepts the selected wish, the wish list and current reward info, reports
 * reward resources, raises change and fulfilment events, and checks whether an animal can wish a
 * resource.
 */
using ValroNex.Farm.Info;
using ValroNex.Wishes.Rewards;
using System;
using System.Collections.Generic;

namespace ValroNex.Wishes
{
    public interface WishController
    {
        event Action ActiveWishChanged;
        Wish GetWishOfAnimal(AnimalType animal);

        List<Resource> GetAllWishResources(AnimalType animal);
        ActiveWishInfo ActiveWish { get; }
        List<Wish> AllAnimalsWishes { get; }

        void SetSelectedAnimalWish(AnimalType animalType, Wish wish);
        void SetAllAnimalsWishes(List<Wish> wishes);
        void SetCurrentRewardInfo(RewardSequence.Element rewardInfo);

        Resource InactiveResource { get; }
        Resource DefaultRewardResource { get;  }
        Resource AdditionalSimpleReward { get; }
        Resource AdditionalExtraReward { get; }

        event Action WishFulfilled;

        bool IsAnimalCanWish(AnimalType type1, Resource type2);
    }
}
