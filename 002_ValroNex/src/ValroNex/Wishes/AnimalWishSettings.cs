using System;
using System.Collections.Generic;
using ValroNex.Farm.MapObjects.Animals;
using UnityEngine;

namespace ValroNex.Wishes
{
    /// <summary>How an animal's wishes are met: for each resource, the interaction that feeds or combs it.</summary>
    [Serializable]
    public class AnimalWishSettings
    {
        public enum InteractionType
        {
            Feeding,
            Combing
        }

        [Serializable]
        public class WishData
        {
            public Resource resource;
            public InteractionType interactionType;
            /// <summary>Throws (or strokes) an interaction takes.</summary>
            public int interactionNumber = 3;
            public float interactionLength = 1f;
            public AnimalBehaviour behaviour = AnimalBehaviour.Eating;
            public GameObject interactionPrefab;
            public int rewardCoins;
            public int rewardExperience;
        }

        public List<WishData> wishes = new List<WishData>();

        public WishData GetWishData(Resource resource)
        {
            return wishes.Find(x => x.resource == resource);
        }
    }
}
