/*
 * Asset that holds calendar sprites: pairs of closed and opened pocket images, plus a separate
 * list of pictures. Both are read by zero-based index with no range check, so an index outside
 * either list throws ArgumentOutOfRangeException.
 */
using UnityEngine;
using System.Collections.Generic;
using ValroNex;

namespace ValroNex.Interface
{
    [CreateAssetMenu(fileName = "CalendarGraphicsSettings", menuName = "ValroNex/Calendar/Calendar Graphics Settings")]
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "CalendarGraphicsSettings", AssetBundle = "interface/base")]
    public class CalendarGraphicsSettings : BaseScriptableObject
    {
        [System.Serializable]
        public class PocketImages
        {
            public Sprite closed;
            public Sprite opened;
        }

        [SerializeField]
        private List<PocketImages> items = new List<PocketImages>();
        [SerializeField]
        private List<Sprite> pictures = new List<Sprite>();

        public PocketImages GetItem(int num) 
        {
            return items[num];
        }

        public Sprite GetPicture(int num) 
        {
            return pictures[num];
        }
    }
}
