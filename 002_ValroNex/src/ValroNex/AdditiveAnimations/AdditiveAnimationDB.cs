/*
 * Scene-injected asset from the farm base bundle that lists prefabs by string key; it only holds
 * the list, with no lookup or duplicate check.
 */
using System;
using Discord;
using UnityDI;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Collections.Generic;

namespace ValroNex.AdditiveAnimations
{
    [InjectableAsset(InjectableScope.Scene, "AdditiveAnimationDB", AssetBundle = "farm/base_db")]
    [CreateAssetMenu(fileName = "AdditiveAnimationDB", menuName="ValroNex/Farm/AdditiveAnimationDB", order = 1000)]
    public class AdditiveAnimationDB : BaseScriptableObject
    {
        [Serializable]
        public class Element
        {
            public string key;
            public GameObject prefab;
        }

        public List<Element> elements;

    }
}
