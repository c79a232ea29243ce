/*
 * Interactor contract for wish interactions: settable progress, interaction type and resource,
 * count and length, animal behaviour, prefab creation under a parent, a finish hook, and reward
 * display with an optional callback.
 */
using System;
using UnityEngine;
using ValroNex.Farm.MapObjects.Animals;

namespace ValroNex.Wishes
{
    using ValroNex.Wishes.Sequence;

    #region Interactor interface
    public interface WishInteractor
    {
        float Progress { get; set; }
        AnimalWishSettings.InteractionType InteractionType { get; }
        Resource Resource { get; }

        int InteractionNumber { get; }
        float InteractionLength { get; }
        AnimalBehaviour AnimatorBehaviour { get; }
        GameObject GetInteractionPrefab(Transform parent);

        void OnInteractionFinished();

        void ShowRewardsForLastInteraction(System.Action complete = null);
    }
    #endregion
}
