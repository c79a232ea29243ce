using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ValroNex.Wishes
{
    /// <summary>How much a won match-3 level pays, by level.</summary>
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "Wishes/RewardSequence", AssetBundle = "farm/base_db")]
    public class RewardSequence : ScriptableObject
    {
        [Serializable]
        public class Element
        {
            /// <summary>First level the element applies to.</summary>
            public int level;
            public int simpleRewardNumber;
            public int extraRewardNumber;
            public int diamondsNumber;
        }

        public List<Element> elements = new List<Element>();

        /// <summary>The element of the last level at or before the given one.</summary>
        public Element GetRewardForOrder(int level)
        {
            return elements.Where(x => x.level <= level).OrderBy(x => x.level).LastOrDefault() ?? elements.FirstOrDefault() ?? new Element();
        }
    }
}
