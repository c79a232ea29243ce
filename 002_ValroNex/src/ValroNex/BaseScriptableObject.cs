/*
 * Finds the prefab registered under an id in an array of id/prefab pairs. The first entry whose id
 * matches by ordinal comparison wins, and no match returns null.
 */
using System.Linq;
using UnityEngine;

namespace ValroNex {
    public class BaseScriptableObject : ScriptableObject {
        public static GameObject GetGameObjectFromCollection(string id, GameObjectData[] array) {
            GameObject result =
                array
                    .Where(objData => string.Equals(objData.id, id))
                    .Select(objData => objData.prefab)
                    .FirstOrDefault();

            return result;
        }
        
        [System.Serializable]
        public class GameObjectData {
            [SerializeField]
            public string id;
            [SerializeField]
            public GameObject prefab;
        }
    }
}
