/*
 * Looks up sprites that are set in the inspector: each quest-giver animal has a panel sprite and a
 * window sprite, and each building has one sprite. Every lookup takes the first list entry with a
 * matching type and returns null when there is none, so a missing entry gives a missing icon
 * rather than an exception.
 */
using System;
using System.Collections.Generic;
using Discord;
using ValroNex.Farm.Info;
using UnityEngine;

namespace ValroNex.FarmQuests
{
    /// <summary>Icons of the farm tasks: of each quest giver (on the panel and in the window) and of each building.</summary>
    [InjectableSceneObject]
    public class FarmQuestIcons : BaseMonoBehaviour
    {
        [Serializable]
        public class AnimalIcon
        {
            public AnimalType type;
            public Sprite panelIcon;
            public Sprite windowIcon;
        }

        [Serializable]
        public class BuildingIcon
        {
            public BuildingType type;
            public Sprite icon;
        }

        [SerializeField] private List<AnimalIcon> animalIcons = new List<AnimalIcon>();
        [SerializeField] private List<BuildingIcon> buildingIcons = new List<BuildingIcon>();

        public Sprite GetPanelIcon(AnimalType type)
        {
            var item = animalIcons.Find(x => x.type == type);
            return item != null ? item.panelIcon : null;
        }

        public Sprite GetWindowIcon(AnimalType type)
        {
            var item = animalIcons.Find(x => x.type == type);
            return item != null ? item.windowIcon : null;
        }

        public Sprite GetBuildingIcon(BuildingType type)
        {
            var item = buildingIcons.Find(x => x.type == type);
            return item != null ? item.icon : null;
        }
    }
}
