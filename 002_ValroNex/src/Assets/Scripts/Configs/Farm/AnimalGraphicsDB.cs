/*
 * Serializable accessory data: a key, a selectable flag, and a material for each named object; no
 * lookup logic lives here.
 */
using System;
using UnityEngine;

namespace ValroNex.Farm.Settings
{
    public class AnimalGraphicsDB : ScriptableObject
    {
        [Serializable]
        public class AccessoryObjectData
        {
            public string objectName;
            public Material material;
        }

        [Serializable]
        public class AccessoryData
        {
            public string key;
            public bool isSelectable;
            public AccessoryObjectData[] objectsData = new AccessoryObjectData[0];
        }
    }
}
