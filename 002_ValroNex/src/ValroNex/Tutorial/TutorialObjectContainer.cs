/*
 * Returns the component T on the stored object matching the id, or null if the entry, object or
 * component is missing; the first duplicate wins.
 */
using System.Linq;
using UnityEngine;

namespace ValroNex.Tutorial
{
    public class TutorialObjectContainer : MonoBehaviour
    {
        [SerializeField] private BaseScriptableObject.GameObjectData[] objects = new BaseScriptableObject.GameObjectData[0];

        public T GetObject<T>(string key) where T : Component
        {
            var entry = objects.FirstOrDefault(x => x.id == key);
            return entry != null && entry.prefab != null ? entry.prefab.GetComponent<T>() : null;
        }
    }
}
