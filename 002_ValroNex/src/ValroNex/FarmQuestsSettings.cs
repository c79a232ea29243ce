/*
 * Serialized asset holding the animal and building quest data arrays, injected application-wide
 * from the farm/base_db bundle.
 */
using Discord;
using ValroNex.Farm.Settings;
using UnityEngine;

namespace ValroNex
{
    [InjectableAsset(InjectableScope.Application, "FarmQuests", AssetBundle = "farm/base_db")]
    public class FarmQuestsSettings : BaseScriptableObject
    {
        [SerializeField]
        public AnimalQuestData[] animalQuests;
        [SerializeField]
        public BuildingQuestData[] buildingQuests;
    }
}
