/*
 * Serializable inspector row tying a chip bonus type to its chip sprites and interior; it holds no
 * logic.
 */
using UnityEngine;

namespace ValroNex.Match3.Settings.Graphics
{
    [System.Serializable]
    public class SpritePair
    {
        [SerializeField]
        public ChipBonusType bonusType;

        [SerializeField, OneLineProperty]
        public ChipSprites sprites;

        [SerializeField]
        public ChipInterior chipInterior;
    }
}
