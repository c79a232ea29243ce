/*
 * Serialized pair of a wheel element type and its integer chance, set in the inspector and looked
 * up by type in the chance settings asset.
 */
namespace ValroNex.Match3.WheelFortune.Info
{
    using UnityEngine;

    [System.Serializable]
    public class WheelFortuneChance
    {
        [SerializeField]
        private WheelFortuneElementType type;

        [SerializeField]
        private int chance;

        public WheelFortuneElementType Type
        {
            get
            {
                return type;
            }       
        }

        public int Chance
        {
            get
            {
                return chance;
            }
        }
    }
}
