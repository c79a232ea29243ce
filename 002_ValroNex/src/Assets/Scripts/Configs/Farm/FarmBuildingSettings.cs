/*
 * Building prefabs, camera framing and upgrade prices, listed by building type.
 */
using System;
using System.Collections.Generic;
using ValroNex.Farm.Info;
using UnityEngine;

namespace ValroNex.Farm.Settings
{
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "Farm/FarmBuildingSettings", AssetBundle = "farm/base_db")]
    public class FarmBuildingSettings : ScriptableObject
    {
        [Serializable]
        public class LookCameraData
        {
            public float Lift = 4f;
            public float ShiftX;
            public float ShiftY;
            public float Rotation = 35f;
            public float Zoom = 30f;
        }

        [Serializable]
        public class BuildingData
        {
            public BuildingType Type;
            /// <summary>Resources path of the building's prefab.</summary>
            public GameObject Prefab;
            public LookCameraData LookCamera = new LookCameraData();
            /// <summary>Toolboxes each next level costs.</summary>
            public int[] UpgradePrices = new int[0];
        }

        [SerializeField]
        private List<BuildingData> buildings = new List<BuildingData>();

        public BuildingData GetBuildingData(BuildingType type)
        {
            // An unlisted type gets a new default entry rather than null: no prefab, no upgrade
            // prices and default framing. The fallback is not added to the list, so each call for
            // that type returns a separate object.
            return buildings.Find(x => x.Type == type) ?? new BuildingData { Type = type };
        }
    }
}
