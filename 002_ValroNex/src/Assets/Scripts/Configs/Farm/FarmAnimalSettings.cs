/*
 * Settings for each animal type: a body, texture and accessory per level, camera framing, default
 * names, accessories and speeds. Lookups take the first item for a type and clamp the level into
 * range.
 */
using System;
using System.Collections.Generic;
using ValroNex.Farm.Info;
using UnityEngine;

namespace ValroNex.Farm.Settings
{
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "Farm/FarmAnimalSettings", AssetBundle = "farm/base_db")]
    public class FarmAnimalSettings : ScriptableObject
    {
        [SerializeField]
        private List<FarmAnimalSettingsItem> items = new List<FarmAnimalSettingsItem>();

        public FarmAnimalSettingsItem GetAnimalTypeData(AnimalType type)
        {
            // Returns null when no item has the type; if a type is listed twice, the first match
            // wins.
            return items.Find(x => x.Type == type);
        }

        public FarmAnimalSettingsItem.Level GetAnimaLevelData(AnimalType type, int level)
        {
            var item = GetAnimalTypeData(type);
            if (item == null || item.Levels.Length == 0)
            {
                return null;
            }
            // Levels are indexed from 0 and clamped, so a level past the last gives the last
            // entry. Example: with 3 levels, level 5 gives Levels[2] and -1 gives Levels[0].
            return item.Levels[Mathf.Clamp(level, 0, item.Levels.Length - 1)];
        }
    }

    [Serializable]
    public class FarmAnimalSettingsItem
    {
        [Serializable]
        public class Level
        {
            public GameObject Body;
            public Texture Texture;
            public string Accessory;
            /// <summary>Seconds the evolution animation lasts.</summary>
            public float EvolutionTime = 2f;
        }

        [Serializable]
        public class LookCameraData
        {
            public float Lift = 2f;
            public float ShiftX;
            public float ShiftY;
            public float Rotation = 30f;
            public float Zoom = 20f;
        }

        public AnimalType Type;
        public Level[] Levels = new Level[0];
        public LookCameraData LookCamera = new LookCameraData();
        public string[] DefaultNames = new string[0];
        public AccessoryKeys[] Accessories = new AccessoryKeys[0];
        public float MovingSpeed = 3f;
        public float RunningSpeed = 6f;
    }
}
