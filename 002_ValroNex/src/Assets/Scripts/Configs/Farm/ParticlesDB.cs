/*
 * A ScriptableObject holding a list of particle prefabs, each paired with a string key; it is
 * registered as a global injectable asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValroNex.Farm.Settings
{
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "Farm/ParticlesDB", AssetBundle = "farm/base_db")]
    public class ParticlesDB : ScriptableObject
    {
        [Serializable]
        public class Element
        {
            public string key;
            public GameObject prefab;
        }

        public List<Element> elements = new List<Element>();
    }
}
