/*
 * Starting resources, drop caps, feature unlock levels and the layout of a new farm. The layout
 * covers the building grid, the farm areas (each unlocked by a price, an animal count or
 * experience) and the starting buildings.
 */
using System;
using System.Collections.Generic;
using ValroNex.Farm.Info;
using UnityEngine;
using Point = ValroNex.Match3.Point;

namespace ValroNex.Farm.Settings
{
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "Farm/FarmSettings", AssetBundle = "farm/base_db")]
    public class FarmSettings : ScriptableObject
    {
        public int startHorseshoeCount;
        public int startToolboxCount;
        public int maxCoinDropValue = 10;
        public int maxXPDropValue = 10;
        public int maxDiamondDropValue = 5;
        public int ShopButtonUnlockLevel;
        public int SettingsButtonUnlockLevel;
        public int BarnUnlockLevel;
        public int AnimalQuestsUnlockLevel;
        public int BuildingQuestsUnlockLevel;
        public int maxAnimalsCount = 30;
        /// <summary>The building grid: cells and their size.</summary>
        public int gridCellCountX = 10;
        public int gridCellCountY = 10;
        public float gridCellSizeX = 4f;
        public float gridCellSizeY = 4f;
        public List<FarmArea> farmAreas = new List<FarmArea>();
        /// <summary>Buildings of a new farm (it has no animals: the first is bought in the tutorial).</summary>
        public List<StartBuilding> startBuildings = new List<StartBuilding>();

        [Serializable]
        public class StartBuilding
        {
            public BuildingType type;
            /// <summary>Cell of the building grid.</summary>
            public int x;
            public int y;
            public int level;
        }
    }

    [Serializable]
    public class FarmArea
    {
        [Serializable]
        public class InnerArea
        {
            public Color GizmoColor;
            public IntRect Rect;
        }

        public string Name;
        public BuildingType BlockerBuildingID = BuildingType.Undefined;
        public BuildingType[] AdjacentBlockers = new BuildingType[0];
        public int UnlockPrice;
        public int UnlockAnimalsCount;
        public int UnlockExperience;
        public Color GizmoColor;
        /// <summary>Cells of the animal grid that belong to the area.</summary>
        public IntRect Bounds;
        public List<InnerArea> InnerAreas = new List<InnerArea>();
    }

    [Serializable]
    public struct IntRect
    {
        public int x;
        public int y;
        public int width;
        public int height;

        /// <summary>
        /// Only the width and height; the corner position is not part of it.
        /// </summary>
        public Point Size { get { return new Point(width, height); } }

        public bool Contains(Point p)
        {
            // Bounds are half-open: x runs from x to x+width-1, so x=2 and width=3 contain 2, 3
            // and 4 but not 5. A zero or negative width or height contains no point.
            return p.x >= x && p.y >= y && p.x < x + width && p.y < y + height;
        }
    }
}
