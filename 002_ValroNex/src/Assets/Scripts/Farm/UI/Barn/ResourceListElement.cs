/*
 * Stores the ResourceItem passed to Init in a private property, so each list element keeps the
 * item it shows.
 */
using ValroNex.Farm.Barn;
using ValroNex.Inventories;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Farm.UI.Barn
{
    class ResourceListElement : BaseMonoBehaviour
    {
        private ResourceItem Item { get; set; }

        public void Init(ResourceItem item)
        {
            Item = item;
        }
    }
}
