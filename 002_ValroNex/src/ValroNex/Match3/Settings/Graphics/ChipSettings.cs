/*
 * Serves chip art by the chip's colour type. Each lookup goes through GetChip, a first-match
 * search of the serialized Chip entries that passes a missing entry to Check.NotNull. It then asks
 * that entry for the bonus-specific sprites, seeker sprites, interior prefabs or effect colours.
 * Barrier prefabs are found the same way, by barrier type.
 */
using System.Linq;
using Discord;
using UnityEngine;

namespace ValroNex.Match3.Settings.Graphics
{
    // Art of the chips by colour (sprites, seekers, interiors, effect colours) and the barrier prefabs.
    [InjectableAsset(InjectableScope.ProjectLifetimeSingle, "View/ChipSettings", AssetBundle = "match3/base")]
    public class ChipSettings : BaseScriptableObject
    {
        [SerializeField]
        private Chip[] chips = new Chip[0];
        [SerializeField]
        private BarrierPrefab[] barriers = new BarrierPrefab[0];

        private Chip GetChip(ChipType type)
        {
            var chip = chips.FirstOrDefault(x => x.Type == type);
            Check.NotNull(chip, "There are no chip settings for {0}", type);
            return chip;
        }

        public ChipSprites GetSprites(ChipType type, ChipBonusType bonusType)
        {
            return GetChip(type).GetSprites(bonusType);
        }

        /// <summary>
        /// Takes the chip itself, using its Type to find the entry and its BonusType to choose the
        /// sprites.
        /// </summary>
        public SeekerSprites GetSeekerSprites(BaseChip chip)
        {
            return GetChip(chip.Type).GetSeekerSprites(chip.BonusType);
        }

        public Color GetBonusFxColor(ChipType type)
        {
            return GetChip(type).BonusFxColor;
        }

        public Color GetDismissFxColor(ChipType type)
        {
            return GetChip(type).DismissFxColor;
        }

        /// <summary>
        /// The entry receives the whole chip, not just its bonus type, when it picks the interiors.
        /// </summary>
        public GameObject[] GetInteriorPrefabs(BaseChip chip)
        {
            return GetChip(chip.Type).GetInteriorPrefabs(chip).InterirorPrefabs();
        }

        public GameObject GetBarrierPrefab(Barrier barrier)
        {
            var pair = barriers.FirstOrDefault(x => x.type == barrier.Type);
            Check.NotNull(pair, "There is no barrier prefab for {0}", barrier.Type);
            return pair.prefab;
        }
    }
}
