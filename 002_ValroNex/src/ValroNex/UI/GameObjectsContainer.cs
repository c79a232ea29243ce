using System.Linq;
using Discord;
using UnityEngine;

namespace ValroNex.UI
{
    [InjectableAsset(InjectableScope.Global, "UI/PanelsContainerPortrait", "panelsContainerPortrait")]
    public class GameObjectsContainer : BaseScriptableObject
    {
        [SerializeField] private GameObjectData[] objects = new GameObjectData[0];

        public bool Contains(string id)
        {
            return objects.Any(x => x.id == id);
        }

        public GameObject GetGameObject(string id)
        {
            return GetGameObjectFromCollection(id, objects);
        }

        public override string ToString()
        {
            return string.Join(", ", objects.Select(x => x.id).ToArray());
        }
    }
}
