/*
 * Maps each ResourceType to three sprites and returns one of them through GetSprite, chosen by a
 * numeric size code.
 */
using Discord;
using UnityEngine;
using System.Linq;

namespace ValroNex.Match3.Settings.Graphics
{
    [CreateAssetMenu(fileName = "ResourceSettings", menuName = "ValroNex/Match3/ViewResourceSettings", order = 0)]
    [InjectableAsset(InjectableScope.Global, "View/ResourceSettings", AssetBundle = "match3/base")]
    public class ResourceSettings : BaseScriptableObject
    {
        /// <summary>
        /// Public fields in a serializable class are stored without SerializeField; the class is
        /// private, so only this asset reads the table.
        /// </summary>
        [System.Serializable]
        private class ResourcePair
        {
            public ResourceType resourceType;
            public Sprite spriteLittle;
            public Sprite spriteMedium;
            public Sprite spriteMany;
        }

        [SerializeField]
        private ResourcePair[] resources;

        /// <summary>
        /// Takes the first pair whose resourceType matches. type 1 returns spriteLittle, 2 returns
        /// spriteMedium, and any other value, such as 0 or 3, falls through to spriteMany.
        /// </summary>
        public Sprite GetSprite(ResourceType resourceType, int type = 1)
        {
            var resource = resources.FirstOrDefault(x => x.resourceType == resourceType);
            if (type == 1)
                return resource.spriteLittle;
            else if (type == 2)
                return resource.spriteMedium;
            else
                return resource.spriteMany;
        }
    }
}
