/*
 * Maps scene names to per-scene pool settings that are stored as separate assets and loaded on
 * demand from an asset bundle. The per-scene asset exposes its list of PoolRecord entries
 * read-only.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Discord;
using ValroNex.AssetBundles;
using ValroNex.GameObjectPooling;
using UnityDI;
using UnityEngine;

namespace ValroNex.GameObjectPooling {
    [InjectableAsset(InjectableScope.CrossSceneSingleton, "ObjectPoolParameters", AssetBundle = "common/base_db")]
    [CreateAssetMenu(fileName = "ObjectPoolParameters", menuName = "ValroNex/Farm/ObjectPoolParameters", order = 1)]
    public class GameObjectPoolParameters : ScriptableObject {

        [SerializeField] List<Item> items = new List<Item>();

        public GameObjectPoolSceneParameters GetParametersForScene(string sceneName) {
            // The first item whose sceneName matches is used; a scene with no item yields null,
            // which the pool treats as nothing to register.
            var item = items.Find(x => x.sceneName.Equals(sceneName));
            if (item == null) {
                return null;
            }
            
            return AssetBundleManager.Instance.ResourceLoad<GameObjectPoolSceneParameters>(item.resourcePath, item.assetBundle);
        }

        [Serializable]
        public class Item {
            public string sceneName;
            public string resourcePath;
            public string assetBundle;
        }
    }

    [CreateAssetMenu(fileName = "ObjectPoolSceneParameters", menuName = "ValroNex/Farm/ObjectPoolSceneParameters", order = 1)]
    public class GameObjectPoolSceneParameters : BaseScriptableObject {

        /// <summary>
        /// Each access wraps the serialized list in a new read-only view rather than copying it.
        /// </summary>
        public ReadOnlyCollection<PoolRecord> Objects => objectList.AsReadOnly();

        [SerializeField] List<PoolRecord> objectList;

    }
}
