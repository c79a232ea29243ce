/*
 * Holds serializable graphics settings that the Unity inspector fills in: barrier sprites and
 * prefabs, per-chip colours, sprite sets, seeker sprites, animator controllers and interior
 * prefabs. Chip is the hub. It stores arrays of pairs keyed by ChipBonusType and answers each
 * lookup by scanning for the first pair whose bonusType matches. It then runs Check.NotNull on the
 * pair and its payload, with the chip type and bonus type in the message. The other classes are
 * plain data, so all selection logic lives in Chip.
 */
namespace ValroNex.Match3.Settings.Graphics
{
    using UnityEngine;
    using System.Collections.Generic;
    using System.Linq;
    using Discord;
    using System;

    [System.Serializable]
    public class BarrierSprite
    {
        [SerializeField]
        public Barrier barrier;
        [SerializeField]
        public Sprite sprite;
    }

    [System.Serializable]
    public class BarrierPrefab
    {
        [SerializeField]
        public BarrierType type;
        [SerializeField]
        public GameObject prefab;
    }

    [System.Serializable]
    public class Chip
    {
        public ChipType Type { get { return type; } }
        public Color DismissFxColor { get { return dismissFxColor; } }
        public Color BonusFxColor { get { return bonusFxColor; } }
        
        [SerializeField]
        private ChipType  type;
        [SerializeField]
        private Color dismissFxColor;
        [SerializeField]
        private Color bonusFxColor;
        /// <summary>
        /// A single seeker sprite set for the chip, separate from the per-bonus seekers array that
        /// GetSeekerSprites searches.
        /// </summary>
        [SerializeField, OneLineProperty]
        private SeekerSprites seeker;
        [SerializeField, OneLineProperty(DrawTitle = false, Weights = new int[] {1, 4})]
        private SeekerPair[] seekers;

        public SeekerSprites Seeker { get { return seeker; } }

        [SerializeField, OneLineProperty(DrawTitle = false, Weights = new int[] {1, 2, 2}), Space]
        private SpritePair[] sprites;

        /// <summary>
        /// A linear scan of sprites. When several pairs share a bonus type, only the first one is
        /// returned, and the later duplicates are silently ignored here.
        /// </summary>
        public ChipSprites GetSprites(ChipBonusType bonusType) {
            var pair = sprites.FirstOrDefault((x) => x.bonusType == bonusType);
            Check.NotNull(pair, "There is no sprite in chip {0} and bonusType {1}", type, bonusType);
            Check.NotNull(pair.sprites, "There is no sprite in chip {0} and bonusType {1}", type, bonusType);
            return pair.sprites;
        }

        public SeekerSprites GetSeekerSprites(ChipBonusType bonusType)
        {
            var pair = seekers.FirstOrDefault((x) => x.bonusType == bonusType);
            Check.NotNull(pair, "There is no seeker sprite in chip {0} and bonusType {1}", type, bonusType);
            Check.NotNull(pair.sprites, "There is no seeker sprite in chip {0} and bonusType {1}", type, bonusType);
            return pair.sprites;
        }

        /// <summary>
        /// Builds a new dictionary on every read and keeps only each pair's Accessory sprite.
        /// Dictionary.Add throws ArgumentException if two pairs share a bonusType, so the entries
        /// must be unique for this property. For example, pairs for two distinct bonus types give a
        /// two-entry map.
        /// </summary>
        public Dictionary<ChipBonusType, Sprite> SpritesByBonusTypes {
            get {
                var result = new Dictionary<ChipBonusType, Sprite>();
                foreach (var pair in sprites) {
                    result.Add(pair.bonusType, pair.sprites.Accessory);
                }
                return result;
            }
        }

        /// <summary>
        /// Keys off the chip's own BonusType and reads the same sprites array as GetSprites. As a
        /// result, the sprites and interior prefabs for a bonus type come from one entry.
        /// </summary>
        public ChipInterior GetInteriorPrefabs(BaseChip chip) {
            var pair = sprites.FirstOrDefault((x) => x.bonusType == chip.BonusType);
            Check.NotNull(pair, "There is no sprite in chip {0} and bonusType {1}", type, chip.BonusType);
            Check.NotNull(pair.chipInterior, "There is no chipInterior in chip {0} and bonusType {1}", type, chip.BonusType);
            return pair.chipInterior;
        }
    }

    [System.Serializable]
    public class ChipAnimations
    {
        [SerializeField]
        public RuntimeAnimatorController Container;
        [SerializeField]
        public RuntimeAnimatorController Accessory;
    }

    [Serializable]
    public class ChipInterior
    {
        [SerializeField] private GameObject[] interiorPrefabs;

        /// <summary>
        /// Returns the serialized array itself, so a caller that changes its elements changes the
        /// settings data.
        /// </summary>
        public GameObject[] InterirorPrefabs()
        {
            return interiorPrefabs;
        }
    }

    [System.Serializable]
    public class SeekerPair
    {
        [SerializeField]
        public ChipBonusType bonusType;
        [SerializeField, OneLineProperty]
        public SeekerSprites sprites;
    }

    /// <summary>
    /// Groups a seeker's body and two wing sprites, which are exposed read-only through the
    /// properties below.
    /// </summary>
    [System.Serializable]
    public class SeekerSprites
    {
        [SerializeField]
        private Sprite body;
        [SerializeField]
        private Sprite leftWing;
        [SerializeField]
        private Sprite rightWing;

        public Sprite Body { get { return body; } }
        public Sprite LeftWing { get { return leftWing; } }
        public Sprite RightWing { get { return rightWing; } }
    }

}
