using System;
using System.Collections.Generic;
using Discord;
using UnityEngine;

namespace ValroNex.Common
{
    /// <summary>
    /// The save-data migrations that the game knows, in the order they run.
    /// </summary>
    [InjectableAsset(InjectableScope.Global, "MigrationsSettings")]
    public class MigrationsSettings : ScriptableObject
    {
        [Serializable]
        public class Migration
        {
            public string id;
            public MigrationType type;
        }

        public List<Migration> migrations = new List<Migration>();
    }
}
