/*
 * Editor-made asset that maps string keys to path strings, with a main key; the lookup table is
 * built lazily on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Discord;
using ValroNex.Extensions;
using UnityEngine;

namespace ValroNex.Audio
{
    [InjectableAsset(AssetBundle = "farm/base_db")]
    [CreateAssetMenu(fileName = "AudioSettings", menuName = "ValroNex/Audio/Settings")]
    public class AudioSettings : BaseScriptableObject
    {
        [Serializable]
        public class ContainerPath
        {
            [SerializeField] private string key;
            [SerializeField] private string path;
            public string Key => key;
            public string Path => path;
        }

        [SerializeField] private string mainKey;
        [SerializeField] private List<ContainerPath> paths = new List<ContainerPath>();
        private readonly Dictionary<string, string> pathsMap = new Dictionary<string, string>();
        /// <summary>
        /// An unknown key throws KeyNotFoundException from the dictionary.
        /// </summary>
        public string this[string key]
        {
            get
            {
                InitPathsMap();
                return pathsMap[key];
            }
        }

        public string MainKey => mainKey;

        /// <summary>
        /// Builds the map only while it is empty; if paths is empty, it is rebuilt on every access
        /// and stays empty. Duplicate keys make ToDictionary throw.
        /// </summary>
        public void InitPathsMap()
        {
            if (pathsMap.Count == 0)
            {
                pathsMap.Clear();
                pathsMap.AddRange(paths.ToDictionary(e => e.Key, e => e.Path));
            }
        }
    }
}
