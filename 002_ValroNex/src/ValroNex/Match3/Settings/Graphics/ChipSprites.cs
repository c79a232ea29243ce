using System;
using UnityEngine;

namespace ValroNex.Match3.Settings.Graphics
{
    // The art of one chip colour and bonus: its body and the accessory drawn over it.
    [Serializable]
    public class ChipSprites
    {
        [SerializeField]
        private Sprite baseSprite;
        [SerializeField]
        private Sprite accessory;

        public Sprite Base { get { return baseSprite; } }
        public Sprite Accessory { get { return accessory; } }
        public bool HasAcceccory { get { return accessory != null; } }
    }
}
