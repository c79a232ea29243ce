using System;
using UnityEngine;
using ValroNex.Match3.Boosters.BoostersPack;
using ValroNex.Match3.Boosters.Info;

namespace ValroNex.Match3.Boosters
{
    // A pack sold in the booster shop: the boosters it gives, its price in diamonds and the level
    // that opens it.
    [Serializable]
    public class BoosterPack
    {
        [Serializable]
        public class Booster
        {
            [SerializeField]
            private BoosterType type;
            [SerializeField]
            private int count;

            public BoosterType Type { get { return type; } }
            public int Count { get { return count; } }
        }

        [SerializeField]
        private BoosterPackType type;
        [SerializeField]
        private Booster[] boosters = new Booster[0];
        [SerializeField]
        private int price;
        [SerializeField]
        private int unlockLevel;

        public BoosterPackType Type { get { return type; } }
        public Booster[] Boosters { get { return boosters; } }
        public int Price { get { return price; } }
        public int UnlockLevel { get { return unlockLevel; } }
    }
}
