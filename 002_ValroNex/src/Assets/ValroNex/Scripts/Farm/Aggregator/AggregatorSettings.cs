/*
 * Global settings asset for the aggregator. It holds the mode types to instantiate, a sprite per
 * AggregatorMode and the prefabs for modes, cards and separators. The inspector array modeIcons is
 * copied into a dictionary after every deserialization, and GetCardIcon looks icons up there.
 * GetAggregatorModes turns each type reference into a ModeInfo object, keeping the array's order.
 */
using System;
using System.Collections.Generic;
using Discord;
using ValroNex.FarmQuests;
using UnityEngine;

namespace ValroNex.Farm.Aggregator
{
    [CreateAssetMenu(fileName = "Aggregator Settings", menuName = "ValroNex/Farm/AggregatorSettings")]
    [InjectableAsset(InjectableScope.Global, "AggregatorSettings", AssetBundle = "farm/base_db")]
    public class AggregatorSettings : BaseScriptableObject, ISerializationCallbackReceiver
    {
        [Serializable]
        public class ModeIcon
        {
            [SerializeField]
            public AggregatorMode type;
            [SerializeField]
            public Sprite sprite;
        }

        [Header("Mode Settings")]
        [SerializeField]
        [TypeReferenceBase(typeof(AggregatorController.ModeInfo))]
        private TypeReference[] controllerModes;

        [Header("Icon Settings")]
        [SerializeField]
        [OneLineProperty]
        private ModeIcon[] modeIcons;

        [Header("Prefab Settings")]
        [SerializeField]
        private GameObject modePrefab;
        [SerializeField]
        private GameObject cardPrefab;
        [SerializeField]
        private GameObject separatorPrefab;

        /// <summary>
        /// Not serialized. It is rebuilt from modeIcons in OnAfterDeserialize.
        /// </summary>
        [NonSerialized]
        private Dictionary<AggregatorMode, Sprite> modeIconMap;

        public void OnBeforeSerialize() { }

        public void OnAfterDeserialize()
        {
            DeserializeModeIcons();
        }

        private void DeserializeModeIcons()
        {
            if (modeIcons == null) return;
            // The existing dictionary is reused and cleared, so reloads do not keep stale entries.
            if (modeIconMap == null) modeIconMap = new Dictionary<AggregatorMode, Sprite>();
            else modeIconMap.Clear();
            for (var i = 0; i < modeIcons.Length; i++)
            {
                var icon = modeIcons[i];
                // Dictionary.Add throws on a repeated key, so each AggregatorMode may appear only
                // once in modeIcons.
                modeIconMap.Add(icon.type, icon.sprite);
            }
        }

        public Sprite GetCardIcon(AggregatorMode type)
        {
            Sprite result = null;
            // A mode with no icon returns null. AggregatorPanelCard then keeps the icon it already
            // shows.
            modeIconMap.TryGetValue(type, out result);
            return result;
        }

        public AggregatorController.ModeInfo[] GetAggregatorModes()
        {
            var length = controllerModes.Length;
            var infoArray = new AggregatorController.ModeInfo[length];
            for (var i = 0; i < length; i++)
            {
                var modeReference = controllerModes[i];
                // The as-cast stores null for a reference that does not yield a ModeInfo. The
                // result always has the same length and order as controllerModes.
                var mode = modeReference.GetObject() as AggregatorController.ModeInfo;
                infoArray[i] = mode;
            }
            return infoArray;
        }

        public GameObject ModePrefab { get { return modePrefab; } }
        public GameObject CardPrefab { get { return cardPrefab; } }
        public GameObject SeparatorPrefab { get { return separatorPrefab; } }
    }
}
