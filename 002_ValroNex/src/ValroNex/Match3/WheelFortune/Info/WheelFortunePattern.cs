/*
 * Serialized wheel pattern: a pattern type, defaulting to the enum's zero value, and the ordered
 * element types it holds. The pattern settings asset looks it up by type.
 */
namespace ValroNex.Match3.WheelFortune.Info
{
    using UnityEngine;

    [System.Serializable]
    public class WheelFortunePattern
    {
        [SerializeField]
        private WheelFortunePatternType type = default(WheelFortunePatternType);

        [SerializeField]
        private WheelFortuneElementType[] elements;

        public WheelFortunePatternType Type {
            get {
                return type;
            }
        }

        public WheelFortuneElementType[] Elements {
            get {
                return elements;
            }
        }
    }
}
