/*
 * Builds a chip view out of several pooled pieces placed under mainContainer. Awake caches the
 * settings from the injected reference. Init first returns any pieces from an earlier use to the
 * pool, then fetches one instance per interior prefab that the settings list for the chip, and
 * only then runs the base initialization. InitBarrier adds a pooled barrier object at the
 * container's origin before calling the base. Each prefab's name is passed to the pool as its key.
 */
using UnityEngine;
using UnityDI;
using Discord;
using ValroNex.Match3.Settings.Graphics;
using ValroNex.GameObjectPooling;

namespace ValroNex.Match3.View.Chip
{
    public class ComplexChipViewBehaviour : ChipViewBehaviour
    {
        [Dependency]
        protected Reference<ChipSettings> chipSettingsRef;

        [Dependency]
        protected GameObjectPool objectPool;

        protected ChipSettings chipSettings;

        [SerializeField]
        protected Transform mainContainer;

        protected GameObject barrierObject;

        /// <summary>
        /// Starts empty, so Deinitialize on a fresh view has nothing to return.
        /// </summary>
        protected GameObject[] interiorComponents = new GameObject[0];

        protected override void Awake()
        {
            base.Awake();
            chipSettings = chipSettingsRef.Value;
        }

        public override void Init(BaseChip chip, Point position, bool inWater)
        {
            // Clearing first means re-initializing a reused view does not leave the old chip's
            // pieces under mainContainer.
            Deinitialize();

            InitComponents(chip, position);

            base.Init(chip, position, inWater);
        }

        protected void InitComponents(BaseChip chip, Point position)
        {
            GameObject[] prefabs = chipSettings.GetInteriorPrefabs(chip);
            // One slot per prefab; an empty prefab list leaves the view with no interior pieces.
            interiorComponents = new GameObject[prefabs.Length];
            for (int i = 0; i < interiorComponents.Length; ++i) {
                GameObject prefab = prefabs[i];
                string name = prefab.name;
                interiorComponents[i] = objectPool.Get(name, prefab, mainContainer);
            }
        }

        public override void Deinitialize()
        {
            for (int i = 0; i < interiorComponents.Length; ++i)
            {
                objectPool.Put(interiorComponents[i]);
            }
            // A new empty array, so a second Deinitialize does not put the same objects into the
            // pool twice.
            interiorComponents = new GameObject[0];
        }

        public override void InitBarrier(Barrier barrier)
        {
            GameObject prefab = chipSettings.GetBarrierPrefab(barrier);
            this.barrierObject = objectPool.Get(prefab.name, prefab, mainContainer);
            barrierObject.transform.localPosition = Vector3.zero;
            base.InitBarrier(barrier);
        }
    }
}
